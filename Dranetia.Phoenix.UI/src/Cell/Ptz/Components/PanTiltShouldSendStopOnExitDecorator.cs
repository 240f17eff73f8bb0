/*
 * Wraps another pan-tilt component and sets ShouldSendStopOnExit on the PTZ controller to true
 * before it forwards any movement or Stop. Rotation, ErrorConditions and CommandExecuted
 * subscriptions pass straight through to the wrapped component. The wrapped component's
 * property-change notifications are raised again from the decorator under the same property name.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class PanTiltShouldSendStopOnExitDecorator : NotifyPropertyChangedBase, IPanTiltComponent
    {
        private readonly IPanTiltComponent _component;
        private readonly IPtzController _ptzController;

        public PanTiltShouldSendStopOnExitDecorator(IPanTiltComponent component, IPtzController ptzController)
        {
            _component = component;
            // Changes are forwarded only from components that derive from
            // NotifyPropertyChangedBase. The handler is never removed, so the wrapped component
            // keeps a reference to the decorator.
            if(_component is NotifyPropertyChangedBase)
            {
                (_component as NotifyPropertyChangedBase).PropertyChanged += NotifyPropertyChangedBase_PropertyChanged;
            }
            _ptzController = ptzController;
        }

        private void NotifyPropertyChangedBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        #region IPtzComponent
        public event EventHandler CommandExecuted { add { _component.CommandExecuted += value; } remove { _component.CommandExecuted -= value; } }
        /// <summary>
        /// Returns the wrapped component's own list, so conditions added here land on that
        /// component.
        /// </summary>
        public System.Collections.Generic.IList<PtzErrorCondition> ErrorConditions => _component.ErrorConditions;
        public VideoRotation Rotation { get => _component.Rotation; set => _component.Rotation = value; }
        #endregion

        #region IPanTiltComponent
        public Task PanLeft()
        {
            // The flag is set before the inner call starts, so it stays true even if that call
            // fails.
            _ptzController.ShouldSendStopOnExit = true;
            return _component.PanLeft();
        }

        public Task PanRight()
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.PanRight();
        }

        public Task TiltUp()
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.TiltUp();
        }

        public Task TiltDown()
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.TiltDown();
        }

        public Task Stop()
        {
            // Stop sets the flag the same way the movements do.
            _ptzController.ShouldSendStopOnExit = true;
            return _component.Stop();
        }
        #endregion
    }
}
