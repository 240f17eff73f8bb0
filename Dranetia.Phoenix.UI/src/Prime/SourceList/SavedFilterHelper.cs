using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Builds the saved filter menu: the current filter first (DEFAULT_FILTER_COUNT entries), then
    /// MAX_FILTER_COUNT slots holding the saved filters (newest first) or free slots, then the
    /// "save" and "clear" entries.
    /// </summary>
    public static class SavedFilterHelper
    {
        public const int DEFAULT_FILTER_COUNT = 1;
        public const int MAX_FILTER_COUNT = 5;

        public static IEnumerable<SavedFilterModel> LoadFilters(IEnumerable<ISerSavedFilter> savedFilters)
        {
            yield return new SavedFilterModel(SavedFilterModelType.CURRENT);

            var saved = (savedFilters ?? Enumerable.Empty<ISerSavedFilter>()).Where(f => f != null)
                .Take(MAX_FILTER_COUNT).ToList();
            foreach (var filter in saved)
            {
                yield return new SavedFilterModel(filter);
            }
            for (var i = saved.Count; i < MAX_FILTER_COUNT; i++)
            {
                yield return new SavedFilterModel(SavedFilterModelType.EMPTY);
            }

            yield return new SavedFilterModel(SavedFilterModelType.NEW);
            yield return new SavedFilterModel(SavedFilterModelType.CLEAR_FILTERS);
        }

        /// <summary>
        /// The saved filters of the menu, in menu order, as the workspace manager stores them.
        /// </summary>
        public static List<ISerSavedFilter> ConvertToSerSavedFilterList(this IEnumerable<SavedFilterModel> items)
        {
            return items.Where(i => i.Type == SavedFilterModelType.SOURCE && i.SerSavedFilter != null)
                .Select(i => i.SerSavedFilter).ToList();
        }

        /// <summary>
        /// Names a filter after what it filters on: its text, then its tag count, e.g. "lobby +2 tags".
        /// </summary>
        public static string GenerateFilterName(ISerSavedFilter filter)
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(filter.FilterText))
            {
                parts.Add(filter.FilterText);
            }
            if (filter.TagIDs != null && filter.TagIDs.Count > 0)
            {
                parts.Add("+" + filter.TagIDs.Count + " tags");
            }
            if (parts.Count == 0)
            {
                parts.Add("*");
            }
            return string.Join(" ", parts);
        }
    }
}
