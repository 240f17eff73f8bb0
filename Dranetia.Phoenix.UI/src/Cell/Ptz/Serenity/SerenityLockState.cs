/*
 * Wraps a lock record and the user making the request, so PTZ callers can ask whether a camera is
 * locked at all and whether the current user holds that lock. Both answers are computed on each
 * read from the two values captured at construction.
 */
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityLockState : ILockState
    {
        private readonly ISerUser _currentUser;
        private readonly SerPtzLockState _ptzLockState;

        public bool IsLocked
        {
            get
            {
                // A null lock state reads as unlocked rather than throwing.
                if (_ptzLockState != null && _ptzLockState.Lock)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Like IsLocked, a null lock state reads as not locked by the current user.
        /// </summary>
        public bool IsLockedByCurrentUser => _ptzLockState != null && _currentUser.IsSameAs(_ptzLockState.Owner);
        public SerenityLockState(ISerUser currentUser, SerPtzLockState ptzLockState)
        {
            _currentUser = currentUser;
            _ptzLockState = ptzLockState;
        }
    }
}
