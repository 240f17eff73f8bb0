using System;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// The user's display preferences.
    /// </summary>
    public interface IUserPreferencesProvider : IDisposable
    {
        /// <summary>
        /// The arguments carry no detail, so handlers read the properties again.
        /// </summary>
        event EventHandler<UserPreferencesChangedEventArgs> UserPreferencesChanged;

        bool IsFeedbackOverlayEnabled { get; }

        bool ShowTimelineTimestamp { get; }
    }
}
