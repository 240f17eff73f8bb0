using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Resources.Custom.Messages;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// A preference changed from the user menu reaches the rest of the client: the preferences tell their listeners
    /// (the user preferences provider) and every receiver of UserPreferenceChangedMessage, once per real change. The
    /// workspace manager's type names WPF windows, which Mono cannot load, so this runs where WPF is installed.
    /// </summary>
    public class UserPreferenceChangeTests
    {
        [WpfFact]
        public void ShowingSourceNamesIsAnnouncedOnce()
        {
            var preferences = new SerPhxUserPreferences { ShowSourceNames = false };
            var workspace = Substitute.For<IWorkspaceManager>();
            workspace.UserPreferences.Returns(preferences);
            var provider = new UserPreferencesProvider(workspace);
            int providerChanges = 0;
            provider.UserPreferencesChanged += (sender, e) => providerChanges++;
            var receiver = new object();
            UserPreferenceChangedMessage heard = null;
            Messenger.Default.Register<UserPreferenceChangedMessage>(receiver, m => heard = m.UserPreferenceName == "ShowSourceNames" ? m : heard);
            var userMenu = new UserViewModel(workspace, null, null, null, null, null, null);
            try
            {
                userMenu.ShowSourceNames = true;
                userMenu.ShowSourceNames = true;
            }
            finally
            {
                Messenger.Default.Unregister(receiver);
            }

            Assert.True(preferences.ShowSourceNames);
            Assert.Equal(1, providerChanges);
            Assert.Equal(true, heard.UserPreferenceValue);
        }
    }
}
