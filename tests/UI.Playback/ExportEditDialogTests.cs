using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Exports;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    public class ExportEditDialogTests
    {
        [Fact]
        public void RenamingAnExport_HandsTheNewNameOnAndCloses()
        {
            var saved = new List<string>();
            var dialog = new ExportEditDialogViewModel();
            // The save callback records each name it is given.
            dialog.ShowDialog("Lobby 09:00", () => Task.CompletedTask, name => { saved.Add(name); return Task.CompletedTask; });

            dialog.NewName = "Lobby incident";
            dialog.SaveCommand.Execute(null);

            Assert.Equal(new[] { "Lobby incident" }, saved);
            Assert.False(dialog.IsDisplayed);
        }

        [Fact]
        public void SavingWithoutAName_KeepsTheDialogOpenAndSavesNothing()
        {
            var saved = new List<string>();
            var dialog = new ExportEditDialogViewModel();
            dialog.ShowDialog("Lobby 09:00", () => Task.CompletedTask, name => { saved.Add(name); return Task.CompletedTask; });

            // NewName was never set, so validation fails and the save callback is not called.
            dialog.SaveCommand.Execute(null);

            Assert.Empty(saved);
            Assert.True(dialog.IsDisplayed);
            Assert.True(dialog.HasErrors);
        }
    }
}
