/*
 * Guards tab switching in the workstation configuration dialog. When the user changes tabs, the
 * handler checks the settings on the tab being left. If they are unsaved or invalid, it shows a
 * dialog that offers to save or to go back. Going back runs through DelaySwitchTab, which sets the
 * selected index inside the delayer while a flag mutes the selection handler, so the programmatic
 * switch does not start the same checks again. Saves run on the application's UI thread because
 * they read password controls from the views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigureWorkstationWindow.xaml
    /// </summary>
    public partial class ConfigureWorkstationWindow : HighVisibilityDialog
    {
        /// <summary>
        /// Runs the tab changes requested by DelaySwitchTab; built with a 250 millisecond span.
        /// </summary>
        private readonly IActionDelayer _switchTabDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(250), false, true); 

        /// <summary>
        /// True only while DelaySwitchTab assigns SelectedIndex, so the SelectionChanged event that
        /// assignment raises is ignored instead of showing the dialog again.
        /// </summary>
        private bool _suppressTabSelectionChangedEvent;

        public ConfigureWorkstationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or of another type, so the window needs this view model
        /// as its DataContext before any tab changes.
        /// </summary>
        private ConfigureWorkstationWindowViewModel ConfigureWorkstationWindowViewModel => DataContext as ConfigureWorkstationWindowViewModel;

        /// <summary>
        /// Picks the check from the tab now selected: arriving on the connections tab checks the
        /// workstation settings just left, and arriving on the workstation tab checks the
        /// connection settings just left.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suppressTabSelectionChangedEvent) return;

            // SelectionChanged is a routed event that also bubbles up from selectors inside the
            // tab pages, such as lists or combo boxes; only events whose source is a TabControl
            // are handled.
            if (!(e.Source is TabControl)) return;
            TabItem item = configurationTabControl.SelectedItem as TabItem;
            if (item == configureSystemServerConnectionsTabItem)
            {
                SystemTabSelected();
            }
            else if (item == configureWorkstationTabItem)
            {
                WorkstationTabSelected();
            }
        }

        private void WorkstationTabSelected()
        {
            // Clean connection settings need no prompt, and the new tab stays selected.
            if (ConfigureWorkstationWindowViewModel.SystemConnectionsViewModel.IsDirty)
            {
                
                var globalWindowManager = CommonViewModelLocator.Resolve<IGlobalWindowManager>();
                // If no window manager is resolved, no dialog appears and the tab change stands.
                globalWindowManager?.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    Common.Resources.PhoenixStrings.SaveSystemSettingsTitle,
                    Common.Resources.PhoenixStrings.SaveSystemSettingsTitle,
                     new DialogButtonDefault(Common.Resources.PhoenixStrings.SaveButton,
                            new RelayCommand(() =>
                            {
                                // The save reads the password control from the view, so it runs on
                                // the UI thread of the current application.
                                DispatchHelper.DispatchIfNeeded(Application.Current, () =>
                                {
                                    var passwordControl = systemConnectionsView.GetPasswordControl();
                                    ConfigureWorkstationWindowViewModel.SystemConnectionsViewModel.SaveCurrentConfiguration(passwordControl);
                                });
                            })),
                        new DialogButtonCancel(null, new RelayCommand(() =>
                        {
                            // Cancel moves the selection back to index 1, leaving the connection
                            // settings unsaved.
                            DelaySwitchTab(1);
                        }))));
            }

        }

        private void DelaySwitchTab(int tabIndex)
        {
            _switchTabDelayer.Execute(() =>
            {
                // Set inside the delayed action so it covers the moment the index actually
                // changes; the finally resets it even if the change throws, otherwise every later
                // tab change would be ignored.
                _suppressTabSelectionChangedEvent = true;
                try
                {
                    configurationTabControl.SelectedIndex = tabIndex;
                }
                finally
                {
                    _suppressTabSelectionChangedEvent = false;
                }
            });
        }

        private void SystemTabSelected()
        {
            // Three cases: invalid workstation settings force a return to index 0 with only an OK
            // button; valid but unsaved ones offer save or cancel; otherwise the connections model
            // is reloaded at once.
            if (!ConfigureWorkstationWindowViewModel.EditConfigurationViewModel.IsValid)
            {
                var globalWindowManager = CommonViewModelLocator.Resolve<IGlobalWindowManager>();
                globalWindowManager?.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    Common.Resources.PhoenixStrings.InvalidDataTitle,
                    Common.Resources.PhoenixStrings.InvalidWorkstationConfigurationModel,
                    new DialogButtonModel(Common.Resources.PhoenixStrings.OkButton,
                        new RelayCommand(() =>
                        {
                            DelaySwitchTab(0);
                        }))));
            }
            else if (ConfigureWorkstationWindowViewModel.EditConfigurationViewModel.IsDirty)
            {
                var globalWindowManager = CommonViewModelLocator.Resolve<IGlobalWindowManager>();
                globalWindowManager?.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    Common.Resources.PhoenixStrings.SaveWorkstationSettingsTitle,
                    Common.Resources.PhoenixStrings.SaveWorkstationSettingsTitle,
                    new DialogButtonDefault(Common.Resources.PhoenixStrings.SaveButton,
                            new RelayCommand(() =>
                            {
                    DispatchHelper.DispatchIfNeeded(Application.Current, async () =>
                    {
                        var passwordControls = editConfigurationView.GetPasswordControls();
                        // The Apply command's save cannot be awaited, so its check, save and button
                        // refresh are done here, and the save is awaited.
                        if (ConfigureWorkstationWindowViewModel.SaveConfigurationCommand.CanExecute(passwordControls))
                        {
                            await ConfigureWorkstationWindowViewModel.EditConfigurationViewModel.SaveConfigurationAsync(passwordControls);
                            // Both buttons' predicates read the edit view model, so their enabled
                            // state is refreshed after the save.
                            ConfigureWorkstationWindowViewModel.SaveConfigurationCommand.RaiseCanExecuteChanged();
                            ConfigureWorkstationWindowViewModel.SaveAndCloseConfigurationCommand.RaiseCanExecuteChanged();
                        }
                        // Reloads the connections model once the save has finished, so it shows
                        // the saved settings.
                        ConfigureWorkstationWindowViewModel.SystemConnectionsViewModel.LoadConfigurationModel();
                    });
                }
                        )),
                        
                        new DialogButtonCancel(null, new RelayCommand(() =>
                        {
                            // Cancel returns to index 0 with the workstation edits still unsaved.
                            DelaySwitchTab(0);
                        }))));
            }
            else
            {
                // Nothing to save, so the connections model is reloaded before its tab is shown.
                ConfigureWorkstationWindowViewModel.SystemConnectionsViewModel.LoadConfigurationModel();
            }
        }
    }
}
