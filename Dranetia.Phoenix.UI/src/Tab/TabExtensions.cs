/*
 * Extension helpers that reach a tab window's container view model and convert a tab's mode to and
 * from JSON. GetTabContainerViewModel goes from the window's content view to its DataContext,
 * logging and returning null when either step fails. Tab mode models are written with embedded
 * type names so the concrete subclass survives a round trip, and reading goes through
 * TabModeDeserializationBinder.
 */
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.UI.Tab.TabMode;
using System;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.View;

namespace Dranetia.Phoenix.UI.Tab
{
    public static class TabExtensions
    {
        public static TabContainerViewModelBase GetTabContainerViewModel(this TabWindow tabWindow)
        {
            var tabContainer = tabWindow.DockableWindowContent.Content as ISeViewBase;

            if (tabContainer == null)
            {
                Log.Debug("null tabContainer");
                return null;
            }

            if (!(tabContainer.DataContext is TabContainerViewModelBase tabContainerViewModel))
            {
                Log.Debug("null tabContainerViewModel");
                return null;
            }
            return tabContainerViewModel;
        }

        public static bool IsLiveSequence(this ISerTab serTab)
        {
            if (serTab == null || serTab.TabModeModelSerialized == null)
            {
                return false;
            }

            // Any deserialization error, such as malformed JSON, yields false instead of escaping
            // to the caller.
            try
            {
                TabModeModel tabMode = DeserializeTabModeModel(serTab.TabModeModelSerialized);
                // The exact type comparison excludes subclasses of SequenceTabModeModel.
                return tabMode != null && tabMode.GetType() == typeof(SequenceTabModeModel);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static TabModeModel DeserializeTabModeModel(this string tabModeModelSerialized)
        {
            return SerializationHelper.DeserializeObjectUsingJsonConvert<TabModeModel>(tabModeModelSerialized, TypeNameHandling.Objects, new TabModeDeserializationBinder());
        }

        public static string SerializeTabModeModel(this TabModeModel tabModeModel)
        {
            return SerializationHelper.SerializeObjectUsingJsonConvert(tabModeModel, TypeNameHandling.Objects);
        }
    }

}
