using System;

namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    /// <summary>
    /// The joysticks' shared PTZ settings: the response curve that turns a stick deflection (0 to
    /// 350) into a speed (0 to 1000). The first curve flag set chooses the curve; with none set the
    /// curve is linear.
    /// </summary>
    public class PtzConfiguration
    {
        private const int MAX_DEFLECTION = 350;
        private const int MAX_SPEED = 1000;

        public static PtzConfiguration Instance { get; } = new PtzConfiguration();

        /// <summary>Quadratic.</summary>
        public bool UsePolyA { get; set; }
        /// <summary>Cubic.</summary>
        public bool UsePolyB { get; set; }
        /// <summary>Half linear, half cubic.</summary>
        public bool UseHybrid { get; set; }
        /// <summary>Between linear and quadratic (power 1.5).</summary>
        public bool UseCustomCurve { get; set; }
        public bool UseLinear { get; set; }
        /// <summary>Slow up to two thirds of the deflection (a third of the speed), steep after.</summary>
        public bool UseBrokenLineCurve { get; set; }
        /// <summary>A quarter circle: very slow at first, steepest at full deflection.</summary>
        public bool UseRainbowCurve { get; set; }

        /// <summary>
        /// Speed by deflection, MAX_DEFLECTION + 1 entries.
        /// </summary>
        public int[] PtzResponseCurve
        {
            get
            {
                Func<double, double> curve = CurrentCurve();
                var table = new int[MAX_DEFLECTION + 1];
                for (var deflection = 0; deflection <= MAX_DEFLECTION; deflection++)
                {
                    table[deflection] = (int)Math.Round(MAX_SPEED * curve((double)deflection / MAX_DEFLECTION));
                }
                return table;
            }
        }

        private Func<double, double> CurrentCurve()
        {
            if (UsePolyA)
            {
                return t => t * t;
            }
            if (UsePolyB)
            {
                return t => t * t * t;
            }
            if (UseHybrid)
            {
                return t => (t + t * t * t) / 2;
            }
            if (UseCustomCurve)
            {
                return t => Math.Pow(t, 1.5);
            }
            if (UseBrokenLineCurve)
            {
                return t => t < 2.0 / 3 ? t / 2 : 1.0 / 3 + (t - 2.0 / 3) * 2;
            }
            if (UseRainbowCurve)
            {
                return t => 1 - Math.Sqrt(1 - t * t);
            }
            return t => t;
        }
    }
}
