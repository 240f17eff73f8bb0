/*
 * Provides a default mouse PTZ capability that does nothing, and derived capabilities override
 * only what they need. Every mouse handler returns an already-completed task, and the readiness
 * flags default to false. Derived classes read the host's PTZ state through MousePtzAble and raise
 * MouseCaptured and MouseReleased when they take or give up the mouse. They send camera commands
 * through DoPtz, which first asks the host for consent and checks PTZ availability, turns PTZ on
 * when asked, and reports three caught exception types back to the host.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Exceptions;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public abstract class BaseMousePtzCapability : NotifyPropertyChangedBase, IMousePtzCapability
    {
        /// <summary>
        /// Host cell that supplies PTZ state, the PTZ controller and the error handler; stored as
        /// passed in.
        /// </summary>
        private readonly ICanMousePtz _mousePtzAble;
        private Cursor _cursor;

        public event EventHandler MouseCaptured;
        public event EventHandler MouseReleased;

        protected ICanMousePtz MousePtzAble => _mousePtzAble;

        /// <summary>
        /// True when the host keeps mouse PTZ permanently on or PTZ mode is currently switched on;
        /// DoPtz checks the host's own IsPtzAvailable instead of this property.
        /// </summary>
        protected bool IsPtzAvailable => MousePtzAble.IsMousePtzAlwaysOn || IsInPtzMode;

        protected bool IsInPtzMode => MousePtzAble.IsPtzStatus;

        protected bool IsInLinkedPtzMode => MousePtzAble.IsInLinkedPtzMode;

        public virtual bool IsMouseAbleToBeManaged => false;

        public virtual bool Active => false;

        public virtual bool IsReadyForMouseAction => false;

        public virtual Cursor Cursor
        {
            get { return _cursor; }
            // Assigned through Set from NotifyPropertyChangedBase, so cursor changes go through
            // that base class's change notification.
            protected set { Set(ref _cursor, value); }
        }

        public BaseMousePtzCapability(ICanMousePtz mousePtzAble)
        {
            _mousePtzAble = mousePtzAble;
        }

        /// <summary>
        /// The default reports false, meaning the event was not consumed, so hosts can offer the
        /// event to other capabilities.
        /// </summary>
        public virtual Task<bool> OnMouseLeftButtonDown(MouseButtonEventArgs eventArgs)
        {
            return Task.FromResult(false);
        }

        public virtual Task<bool> OnMouseLeftButtonUp(MouseEventArgs eventArgs)
        {
            return Task.FromResult(false);
        }

        public virtual void NotifyMouseMove(MouseEventArgs eventArgs)
        {
        }

        public virtual Task<bool> OnMouseMove(MouseEventArgs eventArgs)
        {
            return Task.FromResult(false);
        }

        public virtual Task<bool> OnMouseWheel(MouseWheelEventArgs eventArgs)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// The handlers typed as plain Task still return a completed Task&lt;bool&gt;; callers only
        /// see a finished Task.
        /// </summary>
        public virtual Task OnMouseEnterView(MouseEventArgs eventArgs)
        {
            return Task.FromResult(false);
        }

        public virtual Task OnMouseLeaveView(MouseEventArgs eventArgs)
        {
            return Task.FromResult(false);
        }

        public virtual Task TurnOff()
        {
            return Task.FromResult(false);
        }

        public virtual void Dispose()
        {
        }

        protected void ResetCursor()
        {
            Cursor = null;
        }

        protected void FireMouseCaptured()
        {
            MouseCaptured?.Invoke(this, EventArgs.Empty);
        }

        protected void FireMouseReleased()
        {
            MouseReleased?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs one PTZ command against the host's controller. If the host vetoes the user action
        /// or reports PTZ unavailable, the command is dropped without any error. With autoEnablePtz
        /// true and PTZ mode off, PTZ is switched on before the command runs.
        /// </summary>
        protected async Task DoPtz(Func<IPtzController, Task> action, UserPlaybackAction userPlaybackAction, bool autoEnablePtz = true)
        {
            if (!MousePtzAble.OnPerformingUserPlaybackAction(userPlaybackAction) ||
                !MousePtzAble.IsPtzAvailable)
            {
                return;
            }

            if (!IsInPtzMode && autoEnablePtz)
            {
                MousePtzAble.TurnPtzOn();
            }

            // Only Serenity, HTTP and task-cancellation exceptions are caught and forwarded to the
            // host's OnException; any other exception propagates to whoever awaits DoPtz.
            try
            {
                await action(MousePtzAble.PtzController);
            }
            catch (SerenityException ex)
            {
                MousePtzAble.OnException(ex);
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                Log.DebugException(ex);
                MousePtzAble.OnException(ex);
            }
            catch (TaskCanceledException ex)
            {
                Log.DebugException("PTZ command failed, this exception is typically a timeout.", ex);
                MousePtzAble.OnException(ex);
            }
        }
    }
}
