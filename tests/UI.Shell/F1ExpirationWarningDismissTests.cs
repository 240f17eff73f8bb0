using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Common.Dialogs.ExpirationWarning;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// Dismissing licence expiry warnings.
    /// </summary>
    public class F1ExpirationWarningDismissTests
    {
        /// <summary>
        /// Dismiss marks the shown licences Dismissed, which the licence checker reads to stop warning about them.
        /// </summary>
        [Fact]
        public void DismissMarksTheLicencesTheCheckerReads()
        {
            // Both licences are dismissible, so Dismiss has no reason to skip either.
            var licenses = new List<LicenseExpirationModel>
            {
                new LicenseExpirationModel("A", "Feature A", "Site 1", DateTime.Today) { IsDismissible = true },
                new LicenseExpirationModel("B", "Feature B", "Site 1", DateTime.Today) { IsDismissible = true }
            };
            var viewModel = new ExpirationWarningDialogViewModel("m", "i", licenses, false, true, true);

            viewModel.DismissCommand.Execute(null);

            // Every shown licence is marked, not only the first.
            Assert.True(licenses.All(l => l.Dismissed));
            // The same licences with the fifth argument false: Dismiss cannot run even though each
            // licence is dismissible.
            Assert.False(new ExpirationWarningDialogViewModel("m", "i", licenses, false, false, true).DismissCommand.CanExecute(null));
        }
    }
}
