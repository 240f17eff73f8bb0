using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Windows.Registry;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Util;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// Shell dialogs: how each closes, which button is default, and which button sets are refused.
    /// </summary>
    public class ShellDialogTests
    {
        /// <summary>
        /// The dialog finds the tools manager the way the program registers it (ServicesModule).
        /// </summary>
        private static IUnityContainer ProgramContainer()
        {
            var container = new UnityContainer();
            // The bootstrapper is kept only for what its constructor does with the container; the
            // certificate dialog takes no arguments and finds its services from there.
            new Bootstrapper(container);
            container.RegisterType<IRegistryUtils, RegistryUtils>();
            // One tools manager per container, as the program registers it.
            container.RegisterType<IDranetiaToolsManager, DranetiaToolsManager>(new ContainerControlledLifetimeManager());
            return container;
        }

        [Fact]
        public void CertificateWarning_ContinueAndDisconnectCloseTheDialogWithTheUsersAnswer()
        {
            // Disposing the container at the end keeps its registrations from reaching later
            // tests.
            using (var container = ProgramContainer())
            {
                var viewModel = new CertificateWarningDialogViewModel();
                var continued = new ClosedDialog();
                var disconnected = new ClosedDialog();

                viewModel.ContinueCommand.Execute(continued);
                viewModel.DisconnectCommand.Execute(disconnected);

                // Continue closes with a true result and Disconnect with false, so the caller can
                // tell the two answers apart.
                Assert.True(continued.Closed);
                Assert.True(continued.DialogResult);
                Assert.True(disconnected.Closed);
                Assert.False(disconnected.DialogResult);
                // The companion tool is not installed here: the dialog offers no way to open it.
                Assert.False(viewModel.OpenVxToolboxCommand.CanExecute(null));
            }
        }

        [Fact]
        public void ProgressDialog_CloseAsksTheWindowToClose()
        {
            var viewModel = new ProgressDialogViewModel("Updating", "Please wait");
            int closeRequests = 0;
            viewModel.CloseRequested += (s, e) => closeRequests++;

            // Close only raises CloseRequested, once; the window does the closing.
            viewModel.Close();

            Assert.Equal(1, closeRequests);
            Assert.Equal("Updating", viewModel.DialogTitle);
            // No width is given, so the dialog keeps its width of 500.
            Assert.Equal(500, viewModel.DialogWidth);
        }

        [Fact]
        public void ActionableItemDialog_WithoutADefaultButton_MakesTheLastCancelButtonTheDefault()
        {
            int skipped = 0;
            // Neither button is a DialogButtonDefault, so the last cancel button, Wait, takes the
            // default.
            var viewModel = new ActionableItemDialogViewModel("Plug-ins still running", new ObservableCollection<IActionableItem>(), null, 400,
                new DialogButtonModel("Force close", new RelayCommand(() => { })),
                new DialogButtonCancel("Wait", new RelayCommand(() => skipped++)));

            Assert.Equal("Force close", viewModel.Button1.Text);
            Assert.True(viewModel.Button2.DefaultButton);
            Assert.True(viewModel.Button2.CancelButton);
            // The second button's command runs the command the cancel button was built with.
            viewModel.Button2Command.Execute(null);
            Assert.Equal(1, skipped);
        }

        [Fact]
        public void ActionableItemDialog_RefusesButtonSetsItCannotShow()
        {
            var items = new ObservableCollection<IActionableItem>();

            // No buttons at all are refused as a null argument; two default buttons as a bad
            // argument.
            Assert.Throws<ArgumentNullException>(() => new ActionableItemDialogViewModel("t", items, null, 400));
            Assert.Throws<ArgumentException>(() => new ActionableItemDialogViewModel("t", items, null, 400,
                new DialogButtonDefault("A"), new DialogButtonDefault("B")));
        }
    }
}
