using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// Pixel search: the tiles picked on the cell's zone grid (row, column) are the zones the search asks the server
    /// about, as column,row rectangles of the 10x10 grid; inverting the picks searches the other tiles. The view model
    /// keeps a WPF window, which Mono cannot load, so this runs where WPF is installed.
    /// </summary>
    public class PixelSearchZoneGridTests
    {
        [WpfFact]
        public async Task TheSearchLooksInTheTilesPickedOnTheGrid()
        {
            var asked = new List<string>();
            var camera = Substitute.For<ISerDataSource>();
            camera.GetClipsAsync(ClipType.Motion, Arg.Any<DateTime?>(), Arg.Any<DateTime?>(), Arg.Any<IDictionary<string, string>>())
                .Returns(call =>
                {
                    var query = call.ArgAt<IDictionary<string, string>>(3);
                    asked.Add(query["grid"] + " " + query["zones"]);
                    return Task.FromResult<IList<ISerClip>>(new List<ISerClip>());
                });
            var search = new PixelSearchViewModel(Substitute.For<IWorkspaceManager>(), Substitute.For<ICanDoPlayback>(), Substitute.For<IGlobalWindowManager>())
            {
                DataSource = camera
            };
            search.DateTimeRangeViewModel.SetRange = new DateTimeRangeNullable(new DateTime(2026, 12, 1, 8, 0, 0), new DateTime(2026, 12, 1, 9, 0, 0));
            Assert.False(search.SearchCommand.CanExecute(null));

            search.Zones.Single(z => z.Row == 2 && z.Column == 7).IsSelected = true;
            await search.SearchCommand.ExecuteAsync();
            search.InvertZonesCommand.Execute(null);
            search.Zones.Where(z => z.Row > 0).ToList().ForEach(z => z.IsSelected = false);
            await search.SearchCommand.ExecuteAsync();

            Assert.Equal("10x10 7,2,1,1", asked[0]);
            Assert.Equal("10x10 " + string.Join(";", Enumerable.Range(0, 10).Select(c => c + ",0,1,1")), asked[1]);
        }
    }
}
