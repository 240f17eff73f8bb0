using System;

namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// Carries nothing; handlers read the new values from the provider.
    /// </summary>
    public class UserPreferencesChangedEventArgs : EventArgs
    {
    }
}
