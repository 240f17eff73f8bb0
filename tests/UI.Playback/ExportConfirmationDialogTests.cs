using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Exports;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    public class ExportConfirmationDialogTests
    {
        [Fact]
        public async Task ConfirmingADelete_RunsTheActionOnceThenCloses()
        {
            var dialog = new ExportConfirmationDialogViewModel();
            // Left pending, so the busy state can be seen while the action runs.
            var deleting = new TaskCompletionSource<bool>();
            int deletes = 0;
            dialog.ShowDialog("Delete export 'Lobby'?", () => { deletes++; return deleting.Task; }, () => Task.CompletedTask);

            var confirm = dialog.YesCommand.ExecuteAsync(null);

            // While the action runs, both buttons are disabled, so a second click cannot run it
            // twice.
            Assert.True(dialog.IsBusy);
            Assert.False(dialog.YesCommand.CanExecute(null));
            Assert.False(dialog.NoCommand.CanExecute(null));
            Assert.True(dialog.IsDisplayed);

            deleting.SetResult(true);
            await confirm;

            Assert.Equal(1, deletes);
            Assert.False(dialog.IsBusy);
            // The dialog closes only after the action's task completes.
            Assert.False(dialog.IsDisplayed);
        }

        [Fact]
        public async Task AFailedDelete_LeavesTheDialogOpenForARetry()
        {
            var dialog = new ExportConfirmationDialogViewModel();
            // The action throws at once instead of returning a faulted task.
            dialog.ShowDialog("Delete export 'Lobby'?", () => throw new InvalidOperationException("server refused"), () => Task.CompletedTask);

            // The exception reaches the caller of ExecuteAsync, and the dialog becomes clickable
            // again.
            await Assert.ThrowsAsync<InvalidOperationException>(() => dialog.YesCommand.ExecuteAsync(null));

            Assert.True(dialog.IsDisplayed);
            Assert.False(dialog.IsBusy);
            Assert.True(dialog.YesCommand.CanExecute(null));
        }
    }
}
