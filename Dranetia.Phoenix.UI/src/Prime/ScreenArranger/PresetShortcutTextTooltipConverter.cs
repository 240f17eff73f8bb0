/*
 * Chooses the tooltip for a workspace or tab definition's shortcut, using the same check as the
 * shortcut text converter. A global preset whose shortcut is also taken by a personal preset of
 * the current user gets the overridden-shortcut tooltip. Every other workspace or tab gets the
 * plain workspaces or tabs tooltip. IsUsedForPersonalPreset searches workspace definitions first
 * and tab definitions only if none matched. The manager is resolved from the view-model locator
 * when the converter is built.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class PresetShortcutTextTooltipConverter : IValueConverter
    {
        private readonly IWorkspaceManager _workspaceManager = CommonViewModelLocator.Resolve<IWorkspaceManager>();
        private const string GLOBAL_INDICATOR = "*";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The empty string is the result only for null input or for a value that is neither a
            // workspace nor a tab definition. An item without a shortcut still gets its kind's
            // tooltip.
            var finalValue = string.Empty;

            if (value == null)
            {
                return finalValue;
            }

            bool operatorHasPrivatePreset = false;
            if (value is WorkspaceDefinitionModel workspaceDefinition)
            {
                if (string.IsNullOrEmpty(workspaceDefinition.KeyboardShortcut))
                {
                    // A workspace without a shortcut shows the generic workspaces tooltip rather
                    // than an empty one.
                    return PhoenixStrings.WorkspacesTooltip;
                }

                // A personal workspace never gets the override tooltip, because the
                // personal-preset check runs only for global ones.
                if (workspaceDefinition.SaveAsGlobalWorkspace)
                {
                    operatorHasPrivatePreset = IsUsedForPersonalPreset(workspaceDefinition.KeyboardShortcut);
                }

                finalValue = operatorHasPrivatePreset ? PhoenixStrings.OverridenGlobalShortcutTooltip : PhoenixStrings.WorkspacesTooltip;
            }

            if (value is TabDefinitionModel tabDefinition)
            {
                if (string.IsNullOrEmpty(tabDefinition.KeyboardShortcut))
                {
                    return PhoenixStrings.TabsTooltip;
                }

                if (tabDefinition.SaveAsGlobalTab)
                {
                    operatorHasPrivatePreset = IsUsedForPersonalPreset(tabDefinition.KeyboardShortcut);
                }

                finalValue = operatorHasPrivatePreset ? PhoenixStrings.OverridenGlobalShortcutTooltip : PhoenixStrings.TabsTooltip;

            }

            return finalValue;
        }

        private bool IsUsedForPersonalPreset(string shortcut)
        {
            var operatorHasPrivatePreset = false;

            // Counts only non-global entries whose owner is non-empty and equals the current
            // user's name; both comparisons are ordinal and case-sensitive.
            operatorHasPrivatePreset = _workspaceManager.WorkspaceDefinitions.Any(w => w.KeyboardShortcut == shortcut &&
                                                                                      !w.SaveAsGlobalWorkspace &&
                                                                                      !string.IsNullOrEmpty(w.Owner) &&
                                                                                      w.Owner.Equals(_workspaceManager.CurrentUser.Name));
            // A matching personal workspace is enough, so tab definitions are scanned only when
            // none was found.
            if (!operatorHasPrivatePreset)
            {
                operatorHasPrivatePreset = _workspaceManager.TabDefinitions.Any(t => t.KeyboardShortcut == shortcut &&
                                                                                    !t.SaveAsGlobalTab &&
                                                                                    !string.IsNullOrEmpty(t.Owner) &&
                                                                                    t.Owner.Equals(_workspaceManager.CurrentUser.Name));
            }

            return operatorHasPrivatePreset;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The tooltip is display-only, and converting back throws.
            throw new NotImplementedException();
        }
    }
}
