using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.Tags;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Alerts
{
    /// <summary>
    /// Managing tags asks first: the confirmation panel's Yes and No buttons, and the dialog that
    /// reports on which systems a new tag was made.
    /// </summary>
    public class TagsConfirmationTests
    {
        [Fact]
        public async Task YesButton_RunsTheActionOnceLoaded()
        {
            var deleted = new TaskCompletionSource<bool>();
            var noRan = false;
            // The panel starts loading, and Yes cannot run until IsLoading turns false.
            var confirmation = new ManageTagsConfirmationModel("Delete tag Entrances?", "Delete",
                () => { deleted.SetResult(true); return Task.CompletedTask; },
                () => { noRan = true; return Task.CompletedTask; }) { IsLoading = true };

            Assert.False(confirmation.YesButtonCommand.CanExecute(null));
            confirmation.IsLoading = false;
            Assert.True(confirmation.YesButtonCommand.CanExecute(null));

            confirmation.YesButtonCommand.Execute(null);

            // The Yes action completes the source, so awaiting it waits for the action that
            // Execute started.
            Assert.True(await deleted.Task);
            // Processing ends once the Yes action has finished.
            Assert.False(confirmation.IsProcessing);
            Assert.False(noRan);
        }

        [Fact]
        public void NoButton_WhileTheYesActionRuns_CancelsInsteadOfRunningNo()
        {
            var yesRunning = new TaskCompletionSource<bool>();
            var noRan = false;
            // This overload also takes the No button's text, here "Keep".
            var confirmation = new ManageTagsConfirmationModel("Unlink tag?", "Unlink", "Keep",
                () => yesRunning.Task,
                () => { noRan = true; return Task.CompletedTask; });

            confirmation.YesButtonCommand.Execute(null);
            Assert.True(confirmation.IsProcessing);
            // While Yes is processing, No cancels and does not run the No action.
            confirmation.NoButtonCommand.Execute(null);

            Assert.True(confirmation.IsCancelled);
            Assert.False(noRan);
            // SetResult runs awaiting continuations inline by default, so IsProcessing is already
            // false on the next line.
            yesRunning.SetResult(true);
            Assert.False(confirmation.IsProcessing);

            // disableYesButton keeps Yes off even though this panel is not loading.
            var disabled = new ManageTagsConfirmationModel("Delete?", "Delete", () => Task.CompletedTask, () => Task.CompletedTask, disableYesButton: true);
            Assert.False(disabled.YesButtonCommand.CanExecute(null));
        }

        [Fact]
        public void TagsResultsDialog_ProceedAndCancelCloseTheDialog()
        {
            var results = new TagsResultsDialogViewModel("Entrances") { TagCreatedSystems = new[] { "Local Serenity" } };
            var dialog = new ClosedDialog();

            // ProceedCommand takes the dialog to close as its parameter.
            results.ProceedCommand.Execute(dialog);
            Assert.True(results.Proceed);
            Assert.True(dialog.Closed);

            // Cancel needs no dialog and turns Proceed from true back to false.
            results.CancelCommand.Execute(null);
            Assert.False(results.Proceed);
        }
    }
}
