/*
 * Turns a workspace or tab definition into the shortcut text shown for it. An asterisk is appended
 * to a global preset's shortcut when the current user also has a personal preset on the same
 * shortcut. Convert reads the item's shortcut and global flag, then calls IsUsedForPersonalPreset.
 * That method scans the workspace manager's workspace and tab definitions for a non-global entry
 * with that shortcut that the current user owns. Conversion is one-way.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class PresetShortcutTextConverter : IValueConverter
    {
        /// <summary>
        /// Resolved by the field initializer when the converter is constructed, so the locator must
        /// already hold an IWorkspaceManager at that point.
        /// </summary>
        private readonly IWorkspaceManager _workspaceManager = CommonViewModelLocator.Resolve<IWorkspaceManager>();
        private const string GLOBAL_INDICATOR = "*";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The empty string is returned for null input, for items without a shortcut, and for
            // values that are neither workspace nor tab definitions.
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
                    return finalValue;
                }

                if (workspaceDefinition.SaveAsGlobalWorkspace)
                {
                    operatorHasPrivatePreset = IsUsedForPersonalPreset(workspaceDefinition.KeyboardShortcut);
                }

                // Example: a global workspace on F5, while the user owns a personal workspace on
                // F5, shows "F5*"; without that personal preset it shows "F5".
                finalValue = operatorHasPrivatePreset ? workspaceDefinition.KeyboardShortcut + GLOBAL_INDICATOR : workspaceDefinition.KeyboardShortcut;
            }
            
            if (value is TabDefinitionModel tabDefinition)
            {
                if (string.IsNullOrEmpty(tabDefinition.KeyboardShortcut))
                {
                    return finalValue;
                }

                // The lookup runs only for global tabs, so a personal tab always shows its plain
                // shortcut.
                if (tabDefinition.SaveAsGlobalTab)
                {
                    operatorHasPrivatePreset = IsUsedForPersonalPreset(tabDefinition.KeyboardShortcut);
                }

                finalValue = operatorHasPrivatePreset ? tabDefinition.KeyboardShortcut + GLOBAL_INDICATOR : tabDefinition.KeyboardShortcut;

            }

            return finalValue;
        }

        private bool IsUsedForPersonalPreset(string shortcut)
        {
            var operatorHasPrivatePreset = false;

            // Shortcut and owner are compared with ordinal, case-sensitive equality. Entries with
            // an empty or null owner are filtered out before Owner.Equals is called.
            operatorHasPrivatePreset = _workspaceManager.WorkspaceDefinitions.Any(w => w.KeyboardShortcut == shortcut &&
                                                                                      !w.SaveAsGlobalWorkspace &&
                                                                                      !string.IsNullOrEmpty(w.Owner) &&
                                                                                      w.Owner.Equals(_workspaceManager.CurrentUser.Name));
            // Tabs are scanned only when no personal workspace matched, so a personal preset of
            // either kind counts.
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
            // Only one-way bindings are supported, and converting back throws.
            throw new NotImplementedException();
        }
    }
}
