using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Dranetia.Phoenix.UI.Core.Collections;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Core
{
    public class KeyLookupObservableCollectionTests
    {
        private class Camera : INotifyPropertyChanged
        {
            public Camera(string id)
            {
                Id = id;
            }

            public string Id { get; }

            public event PropertyChangedEventHandler PropertyChanged;

            public void Rename()
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }

        [Fact]
        public void ItemsAreFoundAndRemovedByKey()
        {
            var cameras = new KeyLookupObservableCollection<Camera>(c => c.Id);
            var first = new Camera("1");
            cameras.Add(first);
            cameras.Add(new Camera("2"));
            var actions = new List<NotifyCollectionChangedAction>();
            cameras.CollectionChanged += (s, e) => actions.Add(e.Action);

            Assert.True(cameras.ContainsKey("1"));
            Assert.Same(first, cameras.GetByKey("1"));
            Assert.Null(cameras.GetByKey("3"));

            cameras.RemoveByKey("3");
            cameras.RemoveByKey("1");

            Assert.False(cameras.ContainsKey("1"));
            Assert.Single(cameras);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Remove }, actions.ToArray());
        }

        [Fact]
        public void ReplacingAndClearing_KeepTheLookupInStep()
        {
            var cameras = new KeyLookupObservableCollection<Camera>(c => c.Id);
            cameras.Add(new Camera("1"));
            var replacement = new Camera("1");

            cameras[0] = replacement;
            Assert.Same(replacement, cameras.GetByKey("1"));

            cameras.Clear();
            Assert.False(cameras.ContainsKey("1"));
            cameras.Add(new Camera("1"));
            Assert.True(cameras.ContainsKey("1"));
        }

        [Fact]
        public void DuplicateKey_IsRefused()
        {
            var cameras = new KeyLookupObservableCollection<Camera>(c => c.Id);
            cameras.Add(new Camera("1"));

            Assert.Throws<ArgumentException>(() => cameras.Add(new Camera("1")));
        }

        [Fact]
        public void WithReplaceEvents_ItemChangesAreReportedUntilTheItemLeaves()
        {
            var cameras = new KeyLookupObservableCollection<Camera>(c => c.Id, true);
            var camera = new Camera("1");
            cameras.Add(camera);
            var events = new List<NotifyCollectionChangedEventArgs>();
            cameras.CollectionChanged += (s, e) => events.Add(e);

            camera.Rename();
            Assert.Single(events);
            Assert.Equal(NotifyCollectionChangedAction.Replace, events[0].Action);
            Assert.Same(camera, events[0].NewItems[0]);

            cameras.Remove(camera);
            events.Clear();
            camera.Rename();
            Assert.Empty(events);
        }

        [Fact]
        public void WithoutReplaceEvents_ItemChangesAreNotReported()
        {
            var cameras = new KeyLookupObservableCollection<Camera>(c => c.Id);
            var camera = new Camera("1");
            cameras.Add(camera);
            var events = new List<NotifyCollectionChangedEventArgs>();
            cameras.CollectionChanged += (s, e) => events.Add(e);

            camera.Rename();

            Assert.Empty(events);
        }
    }
}
