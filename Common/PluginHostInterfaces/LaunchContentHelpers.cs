using System.Collections.Generic;
using System.Windows;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Reads launch content from drag and drop data, stored either as one LaunchContent or as a
    /// list of them.
    /// </summary>
    public static class LaunchContentHelpers
    {
        public static bool IsValidLaunchContent(IDataObject dataObject)
        {
            return GetValidLaunchContent(dataObject).Count > 0;
        }

        public static IList<LaunchContent> GetValidLaunchContent(IDataObject dataObject)
        {
            var contents = new List<LaunchContent>();
            // Null data gives an empty list, never null.
            if (dataObject == null)
            {
                return contents;
            }

            // The list form is tried first; a single LaunchContent is read only when no usable
            // list is found.
            if (dataObject.GetDataPresent(typeof(IList<LaunchContent>)) &&
                dataObject.GetData(typeof(IList<LaunchContent>)) is IEnumerable<LaunchContent> list)
            {
                contents.AddRange(list);
            }
            else if (dataObject.GetDataPresent(typeof(LaunchContent)) &&
                     dataObject.GetData(typeof(LaunchContent)) is LaunchContent content)
            {
                contents.Add(content);
            }

            // Drops null entries a dropped list may hold, so callers get only non-null items.
            contents.RemoveAll(c => c == null);
            return contents;
        }
    }
}
