/*
 * Holds a value range for each of four joystick axes; GetDefaults sets every axis to -100..100,
 * and only this assembly can replace a limit afterwards.
 */
using Dranetia.Phoenix.Interfaces.Units;
using Dranetia.Phoenix.Common.Units;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public class JoystickLimits
    {
        public static JoystickLimits GetDefaults()
        {
            return new JoystickLimits
            {
                X = new Limit(-100, 100),
                Y = new Limit(-100, 100),
                Z = new Limit(-100, 100),
                U = new Limit(-100, 100)
            };
        }

        public ILimit X { get; internal set; }
        public ILimit Y { get; internal set; }
        public ILimit Z { get; internal set; }
        public ILimit U { get; internal set; }
    }

}
