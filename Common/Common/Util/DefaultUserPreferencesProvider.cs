using System;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Preferences of a program without a user workspace: the defaults, which never change.
    /// </summary>
    public class DefaultUserPreferencesProvider : IUserPreferencesProvider
    {
        public event EventHandler<UserPreferencesChangedEventArgs> UserPreferencesChanged
        {
            add { }
            remove { }
        }

        public bool IsFeedbackOverlayEnabled => true;

        public bool ShowTimelineTimestamp => true;

        public void Dispose()
        {
        }
    }
}
