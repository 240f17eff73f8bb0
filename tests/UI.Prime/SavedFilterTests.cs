using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// The source list's saved filter menu, built from the filters the workspace manager stores and
    /// turned back into the list it saves.
    /// </summary>
    public class SavedFilterTests
    {
        [Fact]
        public void StoredFiltersFillTheMenuAndAreSavedBackUnchanged()
        {
            var lobby = new SerSavedFilter { Name = "lobby", FilterText = "lobby" };
            var tagged = new SerSavedFilter { Name = "tagged", TagIDs = new List<string> { "7" } };

            var menu = SavedFilterHelper.LoadFilters(new List<ISerSavedFilter> { lobby, tagged }).ToList();

            // Layout: CURRENT first, then the stored filters in order, then EMPTY slots up to
            // MAX_FILTER_COUNT, then NEW and CLEAR_FILTERS last.
            Assert.Equal(SavedFilterHelper.DEFAULT_FILTER_COUNT + SavedFilterHelper.MAX_FILTER_COUNT + 2, menu.Count);
            Assert.Equal(SavedFilterModelType.CURRENT, menu[0].Type);
            Assert.Equal(new[] { "lobby", "tagged" }, menu.Skip(1).Take(2).Select(m => m.Name));
            Assert.All(menu.Skip(3).Take(SavedFilterHelper.MAX_FILTER_COUNT - 2), m => Assert.Equal(SavedFilterModelType.EMPTY, m.Type));
            Assert.Equal(SavedFilterModelType.NEW, menu[menu.Count - 2].Type);
            Assert.Equal(SavedFilterModelType.CLEAR_FILTERS, menu[menu.Count - 1].Type);
            // Converting back keeps only the stored filters, in order and as the same instances.
            // The CURRENT, EMPTY, NEW and CLEAR_FILTERS rows are dropped.
            Assert.Equal(new ISerSavedFilter[] { lobby, tagged }, menu.ConvertToSerSavedFilterList());
            Assert.True(menu[0].IsEmptyFilter());
            Assert.False(menu[2].IsEmptyFilter());
        }

        [Fact]
        public void MissingAndSurplusStoredFiltersAreLeftOut()
        {
            // A null entry comes first, then MAX_FILTER_COUNT + 2 filters. The null is skipped and
            // only f0 up to f(MAX_FILTER_COUNT - 1) are kept.
            var stored = new List<ISerSavedFilter> { null };
            for (int i = 0; i < SavedFilterHelper.MAX_FILTER_COUNT + 2; i++)
            {
                stored.Add(new SerSavedFilter { Name = "f" + i });
            }

            var saved = SavedFilterHelper.LoadFilters(stored).ConvertToSerSavedFilterList();

            Assert.Equal(Enumerable.Range(0, SavedFilterHelper.MAX_FILTER_COUNT).Select(i => "f" + i), saved.Select(f => f.Name));
            // A null list yields no saved filters rather than an error.
            Assert.Empty(SavedFilterHelper.LoadFilters(null).ConvertToSerSavedFilterList());
        }
    }
}
