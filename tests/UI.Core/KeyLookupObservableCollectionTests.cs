using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Core.Collections;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    public class KeyLookupObservableCollectionTests
    {
        [Fact]
        public void ItemsAreFoundAndRemovedByKey()
        {
            var systems = new KeyLookupObservableCollection<SystemModel>(s => s.SystemId);
            var first = new SystemModel { SystemId = "1" };
            systems.Add(first);
            systems.Add(new SystemModel { SystemId = "2" });
            var actions = new List<NotifyCollectionChangedAction>();
            // The handler is subscribed after the adds, so only the removals' events are recorded.
            systems.CollectionChanged += (s, e) => actions.Add(e.Action);

            Assert.True(systems.ContainsKey("1"));
            Assert.Same(first, systems.GetByKey("1"));
            // An unknown key gives null rather than an exception.
            Assert.Null(systems.GetByKey("3"));

            // Removing an unknown key does nothing and raises no event. That is why a single
            // Remove action is expected below.
            systems.RemoveByKey("3");
            systems.RemoveByKey("1");

            Assert.False(systems.ContainsKey("1"));
            Assert.Single(systems);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Remove }, actions.ToArray());
        }

        [Fact]
        public void ReplacingAndClearing_KeepTheLookupInStep()
        {
            var systems = new KeyLookupObservableCollection<SystemModel>(s => s.SystemId);
            systems.Add(new SystemModel { SystemId = "1" });
            var replacement = new SystemModel { SystemId = "1" };

            // Assigning by index must point the key at the new item, even when the key is the
            // same.
            systems[0] = replacement;
            Assert.Same(replacement, systems.GetByKey("1"));

            // Clear must empty the lookup too. Otherwise adding key "1" again would be refused as
            // a duplicate.
            systems.Clear();
            Assert.False(systems.ContainsKey("1"));
            systems.Add(new SystemModel { SystemId = "1" });
            Assert.True(systems.ContainsKey("1"));
        }

        [Fact]
        public void DuplicateKey_IsRefused()
        {
            var systems = new KeyLookupObservableCollection<SystemModel>(s => s.SystemId);
            systems.Add(new SystemModel { SystemId = "1" });

            // An item whose key is already held throws instead of replacing the first.
            Assert.Throws<ArgumentException>(() => systems.Add(new SystemModel { SystemId = "1" }));
        }

        [Fact]
        public void WithReplaceEvents_ItemChangesAreReportedUntilTheItemLeaves()
        {
            // The second argument turns an item's property change into a Replace event of the
            // collection.
            var systems = new KeyLookupObservableCollection<SystemModel>(s => s.SystemId, true);
            var system = new SystemModel { SystemId = "1" };
            systems.Add(system);
            var events = new List<NotifyCollectionChangedEventArgs>();
            systems.CollectionChanged += (s, e) => events.Add(e);

            system.Name = "Lobby";
            Assert.Single(events);
            Assert.Equal(NotifyCollectionChangedAction.Replace, events[0].Action);
            Assert.Same(system, events[0].NewItems[0]);

            // Removing an item must unhook its change handler, so later edits to it raise nothing.
            systems.Remove(system);
            events.Clear();
            system.Name = "Lobby 2";
            Assert.Empty(events);
        }

        [Fact]
        public void WithoutReplaceEvents_ItemChangesAreNotReported()
        {
            var systems = new KeyLookupObservableCollection<SystemModel>(s => s.SystemId);
            var system = new SystemModel { SystemId = "1" };
            systems.Add(system);
            var events = new List<NotifyCollectionChangedEventArgs>();
            systems.CollectionChanged += (s, e) => events.Add(e);

            system.Name = "Lobby";

            // By default, property changes of held items stay silent.
            Assert.Empty(events);
        }
    }
}
