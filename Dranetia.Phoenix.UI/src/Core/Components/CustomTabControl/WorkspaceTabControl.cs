using System;
using Dranetia.Phoenix.Common.Components.Buttons;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Core.Components.CustomTabControl {
    public class WorkspaceTabControl : Common.Components.CustomTabControl.CustomTabControl {
        private BasePopupButton _newTabButton;

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            _newTabButton = GetTemplateChild("PART_NewTabMenuButton") as BasePopupButton;
        }

        protected override bool SelectedTabItemChanging(ICustomTabItem newValue) {
            ICustomTabItem nv = newValue;

            // A null previous view model or a null new tab skips the plugin check and lets the
            // switch go ahead.
            var previousViewModel = (SelectedTabItem?.DataContext as TabViewModelBase);

            if (previousViewModel != null && nv != null) {
                // Only switches to a different item go through the plugin shutdown path.
                if (nv.DataContext != SelectedItem) {
                    // The previous view model has a plugin. When the plugin is shutdown,
                    // the view model will set the selected tab to the new view model. However
                    // this selected tab will conflict with the selected tab. We don't want
                    // to switch view models until the previous one has shutdown its plugin.
                    // First we need to shutdown the previous plugin and then set the 
                    // selected tab. In the end, the tab will change but the right behavior
                    // will occur not to conflict with the pending SelectedTab.
                    if (previousViewModel.Capabilities.Plugins.ContainsPlugin()) {
                        Log.Info("Plugin exists in current tab. Route request to Shutdown Manager.");

                        // Runs after the plugins have shut down, to set the selected tab again.
                        // That second call goes through this check once more.
                        Action action = () => SelectedTabItem = newValue;

                        previousViewModel.Capabilities.Plugins.ShutdownPlugins(action, true).RunAsync();

                        // Cancels this switch for now. The deferred action above completes it
                        // later.
                        return false;
                    }
                }
            }

            // Closes the new-tab popup menu once a switch goes through.
            if (_newTabButton != null) {
                _newTabButton.IsChecked = false;
            }

            return true;
        }
    }
}
