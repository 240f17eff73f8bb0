/*
 * Holds license-expiration entries in three separate lists, Eval, Sup and Feature, so that results
 * gathered for each system can be merged into one batch before the warning dialogs are shown.
 */
using Dranetia.Phoenix.Common.Dialogs.ExpirationWarning;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Services.LicenseChecker
{
    internal class CheckLicensesInfo
    {
        public IList<LicenseExpirationModel> EvalLicenses { get; } = new List<LicenseExpirationModel>();
        public IList<LicenseExpirationModel> SupLicenses { get; } = new List<LicenseExpirationModel>();
        public IList<LicenseExpirationModel> FeatureLicenses { get; } = new List<LicenseExpirationModel>();

        /// <summary>
        /// Uses AddRange to carry the other instance's entries into the matching list of this one,
        /// so the three categories never mix.
        /// </summary>
        public void Add(CheckLicensesInfo checkLicensesInfo)
        {
            this.EvalLicenses.AddRange(checkLicensesInfo.EvalLicenses);
            this.SupLicenses.AddRange(checkLicensesInfo.SupLicenses);
            this.FeatureLicenses.AddRange(checkLicensesInfo.FeatureLicenses);
        }
    }
}
