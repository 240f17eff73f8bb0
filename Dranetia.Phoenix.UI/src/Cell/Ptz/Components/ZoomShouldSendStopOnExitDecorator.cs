/*
 * Wraps another zoom component and forwards every member to it. Before each zoom command except
 * ZoomToBox, including Stop, it sets ShouldSendStopOnExit on the PTZ controller. Property changes
 * from the wrapped component are raised again by this object, but only when that component derives
 * from NotifyPropertyChangedBase. Update scheduling and Initialize pass through without touching
 * the flag.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Interfaces.Ptz;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class ZoomShouldSendStopOnExitDecorator : NotifyPropertyChangedBase, IZoomComponent
    {
        private readonly IZoomComponent _component;
        private readonly IPtzController _ptzController;

        public ZoomShouldSendStopOnExitDecorator(IZoomComponent component, IPtzController ptzController)
        {
            _component = component;

            // A wrapped component that is not a NotifyPropertyChangedBase raises no change events
            // through this decorator.
            if (_component is NotifyPropertyChangedBase npcb)
            {
                npcb.PropertyChanged += NotifyPropertyChangedBase_PropertyChanged;
            }

            _ptzController = ptzController;
        }

        private void NotifyPropertyChangedBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        public event EventHandler CommandExecuted
        {
            // Handlers are attached to the wrapped component itself, so this decorator never
            // raises CommandExecuted on its own.
            add { _component.CommandExecuted += value; }
            remove { _component.CommandExecuted -= value; }
        }

        public IList<PtzErrorCondition> ErrorConditions
        {
            get { return _component.ErrorConditions; }
        }

        public bool ZoomUpdatesEnabled
        {
            get { return _component.ZoomUpdatesEnabled; }
            set { _component.ZoomUpdatesEnabled = value; }
        }

        public int CurrentZoomPercentage
        {
            get { return _component.CurrentZoomPercentage; }
            set { _component.CurrentZoomPercentage = value; }
        }

        public bool CameraGivesZoomFeedback
        {
            get { return _component.CameraGivesZoomFeedback; }
            set { _component.CameraGivesZoomFeedback = value; }
        }

        public bool CameraCanZoom
        {
            get { return _component.CameraCanZoom; }
            set { _component.CameraCanZoom = value; }
        }

        public bool IsZoomToBoxAvailable { get { return _component.IsZoomToBoxAvailable; } }

        public Task ZoomInContinuous()
        {
            // The flag is set before delegating, so it stays set even if the zoom call fails.
            // Nothing in this class clears it.
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomInContinuous();
        }
        public Task ZoomOutContinuous()
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomOutContinuous();
        }
        public Task ZoomToPercent(int zoomPercent)
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomToPercent(zoomPercent);
        }
        public Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation)
        {
            // don't set _ptzController.ShouldSendStopOnExit, because zooming to box is meant to be a single zoom operation and
            // not need a stop mechanism
            return _component.ZoomToBox(zoomData, videoRotation);
        }
        public Task ZoomIn()
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomIn();
        }
        public Task ZoomIn(TimeSpan duration)
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomIn(duration);
        }
        public Task ZoomInOnPoint(Point point, TimeSpan duration)
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomInOnPoint(point, duration);
        }
        public Task ZoomOut()
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomOut();
        }
        public Task ZoomOut(TimeSpan duration)
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomOut(duration);
        }
        public Task ZoomOutOnPoint(Point point, TimeSpan duration)
        {
            _ptzController.ShouldSendStopOnExit = true;
            return _component.ZoomOutOnPoint(point, duration);
        }
        public Task Stop()
        {
            // Stop also sets the flag, like the other movement commands.
            _ptzController.ShouldSendStopOnExit = true;
            return _component.Stop();
        }

        public void StopCurrentZoomUpdate()
        {
            _component.StopCurrentZoomUpdate();
        }
        public void ScheduleZoomUpdate()
        {
            _component.ScheduleZoomUpdate();
        }

        /// <summary>
        /// Forwards only. The wrapped component decides feedback and capability from the adapter,
        /// and the decorator reads those values back through its properties.
        /// </summary>
        public void Initialize(IPtzAdapter ptzAdapter)
        {
            _component.Initialize(ptzAdapter);
        }
    }
}
