using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Maps.Tooltip;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class TooltipModelFactoryTests
    {
        private static async Task<CameraTooltipModel> LoadedTooltip(TooltipModelFactory factory, MapMarkerModel marker)
        {
            // Get returns the tooltip at once, and the snapshot loads after it, clearing
            // IsSnapshotLoading when done.
            var model = Assert.IsType<CameraTooltipModel>(factory.Get(marker));
            var loaded = new TaskCompletionSource<bool>();
            PropertyChangedEventHandler onChanged = (s, e) =>
            {
                if (!model.IsSnapshotLoading)
                {
                    loaded.TrySetResult(true);
                }
            };
            // Subscribes before checking the flag, so a change between the two is not missed.
            // TrySetResult lets both paths complete the task without throwing.
            model.PropertyChanged += onChanged;
            if (!model.IsSnapshotLoading)
            {
                loaded.TrySetResult(true);
            }

            // Caps the wait at five seconds. On timeout the model is returned as it stands, and
            // the assertions report its state.
            await Task.WhenAny(loaded.Task, Task.Delay(5000));
            model.PropertyChanged -= onChanged;
            return model;
        }

        [WpfFact]
        public async Task Get_CameraMarker_FillsTheTooltipFromTheConnectedSystem()
        {
            var repository = (await StandInSession.SignIn()).Repository;
            // "old name" and the missing number must be replaced by what the connected system
            // holds for ds-2.
            var marker = new MapMarkerModel(new Point(0, 0), "m-1", new RelatedResourceModel("ds-2", MapResourceType.DataSource, null, "old name"));

            var tooltip = await LoadedTooltip(new TooltipModelFactory(repository), marker);

            Assert.False(tooltip.IsSnapshotLoading);
            Assert.Equal("Main Entrance", tooltip.Name);
            Assert.Equal(2, tooltip.Number);
        }

        [WpfFact]
        public async Task Get_CameraTheSystemDoesNotHold_IsNamedUnknownAndStopsLoading()
        {
            // A repository with no connected system, so ds-gone is found nowhere.
            var repository = new SerRepository(new SerenityConnectionStore(new SerClientFactory()));
            var marker = new MapMarkerModel(new Point(0, 0), "m-1", new RelatedResourceModel("ds-gone", MapResourceType.DataSource, 7, "Gone"));

            var tooltip = await LoadedTooltip(new TooltipModelFactory(repository), marker);

            Assert.False(tooltip.IsSnapshotLoading);
            Assert.Equal("Unknown", tooltip.Name);
            // The name falls back to "Unknown", but the number stored on the marker is kept.
            Assert.Equal(7, tooltip.Number);
        }

        [Fact]
        public void Get_OtherResource_IsShownAsItsResourceModel()
        {
            // A null repository is enough here, since neither case below loads a camera.
            var factory = new TooltipModelFactory(null);
            var door = new RelatedResourceModel("ap-1", MapResourceType.AccessPoint, null, "Front door");

            Assert.Same(door, factory.Get(new MapMarkerModel(new Point(0, 0), "m-2", door)));
            // A marker with no resource gets no tooltip.
            Assert.Null(factory.Get(new MapMarkerModel(new Point(0, 0), "m-3")));
        }
    }
}
