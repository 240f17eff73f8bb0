using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// Loading a data source into a cell: the cell's loader runs its load and unload steps one at a time.
    /// </summary>
    public class CellLoaderTests
    {
        private readonly List<string> _steps = new List<string>();

        private CellLoader CreateLoader()
        {
            return new CellLoader(token =>
                {
                    _steps.Add("load");
                    return Task.CompletedTask;
                },
                unloadAll =>
                {
                    _steps.Add("unload");
                    return Task.FromResult<Func<Task>>(() =>
                    {
                        _steps.Add("unload done");
                        return Task.CompletedTask;
                    });
                });
        }

        [Fact]
        public async Task ReloadSwapsTheContentWithoutLeavingTheCellEmpty()
        {
            using (var loader = CreateLoader())
            {
                await loader.Load();
                await loader.Reload(() =>
                {
                    _steps.Add("swap");
                    return Task.CompletedTask;
                }, false);
                await loader.Unload(true);
            }

            Assert.Equal(new[] { "load", "unload", "swap", "load", "unload done", "unload", "unload done" }, _steps);
        }

        [Fact]
        public async Task ALoadedCellRefusesASecondLoadAndStaysLoaded()
        {
            using (var loader = CreateLoader())
            {
                await loader.Load();

                await Assert.ThrowsAsync<InvalidOperationException>(() => loader.Load());

                // The gate opened again after the refusal, so the cell can still be unloaded and loaded.
                await loader.Unload(false);
                await loader.Load();
            }

            Assert.Equal(new[] { "load", "unload", "unload done", "load" }, _steps);
        }
    }
}
