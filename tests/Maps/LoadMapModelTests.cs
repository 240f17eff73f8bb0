using System.Threading.Tasks;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Resources;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class LoadMapModelTests
    {
        [Fact]
        public async Task ShowSelectMapPopup_CompletesWithTheChosenMapOrIsCancelled()
        {
            var data = new MapsData();
            data.System.Drawings.Add(new SerDrawing { ID = "map-2", Name = "Floor 2" });
            var floor1 = await data.Drawing("map-1");
            var floor2 = await data.Drawing("map-2");
            // The first map in the list starts out selected.
            var model = new LoadMapModel(new[] { floor1, floor2 });
            Assert.Same(floor1, model.SelectedMap);

            // The task stays open until a command runs, and the map chosen is the one selected at
            // that moment, not when the popup opened.
            var chosen = model.ShowSelectMapPopup();
            model.SelectedMap = floor2;
            model.SelectMapCommand.Execute(null);
            Assert.Same(floor2, await chosen);
            Assert.False(model.IsVisible);

            var cancelled = model.ShowSelectMapPopup();
            Assert.True(model.IsVisible);
            model.CancelCommand.Execute(null);
            // Cancelling faults the task with TaskCanceledException or a subclass, not a null
            // result.
            await Assert.ThrowsAnyAsync<TaskCanceledException>(() => cancelled);
        }
    }
}
