using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.UI.Core.Collections;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    public class SelectionListTests
    {
        [Fact]
        public void SelectingItems_CountsThemAndNotifiesAndGivesTheSelection()
        {
            var list = new SelectionList<string>(new[] { "north", "south", "east" });
            var changes = new List<string>();
            list.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            Assert.Equal(0, list.SelectionCount);

            list[0].IsSelected = true;
            list[2].IsSelected = true;
            // Each change notifies once. The count goes 1, 2, 1.
            list[0].IsSelected = false;

            Assert.Equal(1, list.SelectionCount);
            Assert.Equal(new[] { "SelectionCount", "SelectionCount", "SelectionCount" }, changes);
            Assert.Equal(new[] { "east" }, list.GetSelection().ToArray());
            // The projection receives the selection item, not the string, and "east" has 4
            // letters.
            Assert.Equal(new[] { 4 }, list.GetSelection(item => item.Element.Length).ToArray());
        }

        [Fact]
        public void SelectingAllTwice_CountsEachItemOnce()
        {
            var list = new SelectionList<string>(new[] { "north", "south" });

            // Setting IsSelected to the value it already has must not move the count, so the
            // second pass adds nothing.
            for (var pass = 0; pass < 2; pass++)
            {
                foreach (var item in list) { item.IsSelected = true; }
            }
            Assert.Equal(2, list.SelectionCount);

            for (var pass = 0; pass < 2; pass++)
            {
                foreach (var item in list) { item.IsSelected = false; }
            }
            Assert.Equal(0, list.SelectionCount);
        }

        [Fact]
        public void ItemsAddedWithoutAddItem_AreNotWatched()
        {
            var list = new SelectionList<string>();
            list.AddItem("watched");
            // Add bypasses the watch that AddItem sets up on the item.
            list.Add(new SelectionItem<string>("unwatched"));

            list[1].IsSelected = true;
            // The count tracks only watched items, but GetSelection reads every item's IsSelected.
            Assert.Equal(0, list.SelectionCount);
            Assert.Equal(new[] { "unwatched" }, list.GetSelection().ToArray());

            list[0].IsSelected = true;
            Assert.Equal(1, list.SelectionCount);
        }
    }
}
