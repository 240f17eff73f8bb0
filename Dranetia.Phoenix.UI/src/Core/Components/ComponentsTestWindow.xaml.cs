/*
 * Shows a test window for trying out UI components by hand. The constructor restores the last
 * selected tab and saves it again when the window closes. Closing the window shuts down the whole
 * application. After each login message, a delayer runs a step that loads the predefined grid
 * layouts. The click handlers send notification messages, open dialogs through the modal dialog
 * service, and pass fake events to the view model one at a time.
 */
namespace Dranetia.Phoenix.UI.Core.Components
{
    using System;
    using System.Linq;
    using System.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using Dranetia.Phoenix.Common.Dialogs;
    using Dranetia.Phoenix.Common.Resources;
    using Dranetia.Phoenix.Common.Threading;
    using Dranetia.Phoenix.Common.ViewModel;
    using Dranetia.Phoenix.UI.Cell;
    using Dranetia.Phoenix.UI.Cell.Notification;
    using Dranetia.Phoenix.UI.Exports;
    using Dranetia.Phoenix.UI.Login.Messages;
    using Dranetia.Phoenix.UI.Prime;
    using Dranetia.Phoenix.UI.Prime.SourceList;
    using Dranetia.Phoenix.UI.Prime.User;
    using Dranetia.Phoenix.UI.Properties;
    using Dranetia.Phoenix.UI.Tab;

    /// <summary>
    /// Interaction logic for ComponentsTestWindow.xaml
    /// </summary>
    public partial class ComponentsTestWindow
    {
        /// <summary>
        /// Built with a ten-second span; the login message handler hands its layout-loading work to
        /// this delayer rather than running it at once.
        /// </summary>
        private readonly ActionDelayer _afterLoginActionDelayer = new ActionDelayer(TimeSpan.FromSeconds(10));
        /// <summary>
        /// Resolved once when the window is created; the about box and text box dialog handlers
        /// both show their windows through it.
        /// </summary>
        private readonly Common.Services.ModalDialog.IModalDialogService _modalDialogService = CommonViewModelLocator.Resolve<Common.Services.ModalDialog.IModalDialogService>();
        public ComponentsTestWindow()
        {
            try
            {
                this.InitializeComponent();

                // Saves the selected tab index so the constructor can restore it the next time the
                // window is created.
                this.Closing += (s, e) =>
                {
                    Settings.Default.ComponentsTestWindowTabIndex = this.tabControl.SelectedIndex;
                    Settings.Default.Save();
                };
                this.Closed += (s, e) =>
                {
                    Application.Current.Shutdown();
                };

                // Registered with this window as recipient. If the grid layouts view's DataContext
                // is not a TabGridLayoutsViewModel, the `as` cast gives null and `?.` skips the
                // load.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<UserLoginMessage>(this, (m) =>
                {
                    this._afterLoginActionDelayer.Execute(() =>
                    {
                        (this.tabGridLayoutsView.DataContext as Tab.Toolbar.TabGridLayoutsViewModel)?.LoadPreDefinedGridLayouts();
                    });
                });

                int desiredTabControlIndex = Settings.Default.ComponentsTestWindowTabIndex;
                // Falls back to the first tab when the saved index is out of range; with three
                // tabs, a saved 5 or -1 both become 0.
                this.tabControl.SelectedIndex = (desiredTabControlIndex >= 0 && desiredTabControlIndex <= this.tabControl.Items.Count - 1) ? desiredTabControlIndex : 0;
            }
            catch (Exception)
            {
            }
        }

        private void DoDeserialize(string json)
        {
            var model = json.DeserializeTabModeModel();
        }

        internal ComponentsTestWindowViewModel ViewModel => this.DataContext as ComponentsTestWindowViewModel;

        private void TestDisplayCellNotificationMessageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cell id text is parsed as a Guid. Malformed text throws before Send, so no
                // message goes out.
                Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzCameraLocked, new Guid(this.cellIdTextBox.Text)));
            }
            catch (Exception)
            {
            }
        }

        private void ForceGarbageCollection_Click(object sender, RoutedEventArgs e)
        {
            // bad karma, but useful while debugging memory issues
            GC.Collect();
        }

        private void ShowAboutBox_Click(object sender, RoutedEventArgs e)
        {
            var aboutBox = new AboutWindow();
            // SystemType is set on the about box's view model before the dialog is shown.
            var viewModel = aboutBox.DataContext as AboutWindowViewModel;
            // 3 letter code from OC
            viewModel.SystemType = "ult";

            _modalDialogService.ShowModalDialog(aboutBox);
        }

        private void TextBoxDialog_Click(object sender, RoutedEventArgs e)
        {
            var d = new TextBoxDialog("Unhandled Exception", 800, 600, new TextBoxDialogViewModel("Unhandled Exception"));
            _modalDialogService.ShowModalDialog(d);
        }

        private async void FakeEvent_Click(object sender, RoutedEventArgs e)
        {
            var count = Convert.ToInt32(this.txtFakeEventsCount.Text);
            var sitType = this.txtSituationType.Text;
            var ackState = this.txtAckState.Text;
            var sourceDeviceId = this.txtSourceDeviceID.Text;

            // Only counts from 1 to 1000 produce events; any other count does nothing.
            if ((count > 0) && (count <= 1000))
            {
                // Each fake event is awaited before the next starts, so a count of 3 gives three
                // calls in order. The event id box is read again on every pass.
                while (count-- > 0)
                {
                     await this.ViewModel.FakeEvent(sitType, ackState, sourceDeviceId, this.txtEventId.Text);
                }
            }
        }

        private void MultiSelectFilterBoxItemSelected(object sender, Common.Components.ComboBoxes.ItemSelectedEventArgs e)
        {
            // Skips items already in the list, so selecting the same item twice adds it once.
            if (!this.ViewModel.SelectedItems.Contains(e.Item))
            {
                this.ViewModel.SelectedItems.Add((string)e.Item);
            }
        }

        private void HoverContentPanel_HoverContentIsVisibleChanged(object sender, EventArgs e)
        {
            // Keeps the hover content view model's IsOpen in step with whether the panel's hover
            // content is visible.
            if (sender is Common.Components.HoverContentPanel hoverContentPanel)
            {
                (hoverContentPanel.HoverContent as DataSourceInfoView).ViewModel.IsOpen = hoverContentPanel.IsHoverContentVisible;
            }
        }

        private void ExportRetrimWindow_Click(object sender, RoutedEventArgs e)
        {
            // The window's content is disabled and the window is owned by this one. Show returns
            // at once rather than waiting for it to close.
            var exportRetrimWindow = new ExportRetrimWindow();
            (exportRetrimWindow.Content as FrameworkElement).IsEnabled = false;
            exportRetrimWindow.Owner = this;
            exportRetrimWindow.Show();
        }
    }
}
