/*
 * Exposes two user-preference flags from the workspace manager and raises UserPreferencesChanged
 * whenever any property of its preferences object changes. Without preferences both flags read as
 * true.
 */
using Dranetia.Phoenix.Common.Interfaces;
using System;
using System.ComponentModel;

namespace Dranetia.Phoenix.UI.Util
{
	public class UserPreferencesProvider : IUserPreferencesProvider
	{
		public event EventHandler<UserPreferencesChangedEventArgs> UserPreferencesChanged;

		private readonly IWorkspaceManager _workspaceManager;
		private readonly UserPreferencesChangedEventArgs _userPreferencesChangedEventArgs;

		public UserPreferencesProvider(IWorkspaceManager workspaceManager)
		{
			_workspaceManager = workspaceManager;

			// With no preferences at construction no handler is attached, so the event never fires
			// even if preferences appear later.
			if (_workspaceManager.UserPreferences != null)
			{
				_workspaceManager.UserPreferences.PropertyChanged += UserPreferences_PropertyChanged;
			}
		}

		private void UserPreferences_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UserPreferencesChanged?.Invoke(this, _userPreferencesChangedEventArgs);
		}

		public bool IsFeedbackOverlayEnabled => _workspaceManager.UserPreferences is null || _workspaceManager.UserPreferences.IsFeedbackOverlayEnabled;

		public bool ShowTimelineTimestamp => _workspaceManager.UserPreferences is null || _workspaceManager.UserPreferences.ShowTimelineTimestamp;

		public void Dispose()
		{
			if (_workspaceManager != null && _workspaceManager.UserPreferences != null)
			{
				// Removing the handler works only if this is the same preferences object that was
				// subscribed in the constructor.
				_workspaceManager.UserPreferences.PropertyChanged -= UserPreferences_PropertyChanged;
			}
		}
	}
}
