using System.IO;
using System.Linq;
using Xunit;
using Model = BravaVia.Model;

namespace Dranetia.Phoenix.Tests.BravaVia
{
    public class BundleInfoLoaderTests
    {
        [Fact]
        public void Model_ReadsBundleNameAndPackagesFromBurnsDataFile()
        {
            // Burn writes the data file beside the bootstrapper application's assembly.
            string dataFile = Path.Combine(Path.GetDirectoryName(typeof(Model).Assembly.Location), "BootstrapperApplicationData.xml");
            // The file must exist before the Model is built. The second package has no Description
            // attribute, so its expected string ends after the last colon.
            File.WriteAllText(dataFile,
                "<BootstrapperApplicationData xmlns=\"http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData\">" +
                "<WixBundleProperties DisplayName=\"VideoXpert OpsCenter\" LogPathVariable=\"WixBundleLog\" />" +
                "<WixPackageProperties Package=\"TightVncPackage\" DisplayName=\"TightVNC\" Description=\"Remote desktop\" Vital=\"yes\" />" +
                "<WixPackageProperties Package=\"OpsCenterMsi\" DisplayName=\"OpsCenter\" />" +
                "</BootstrapperApplicationData>");
            try
            {
                var bundleInfo = new Model(new global::BravaVia.BootstrapperApplication()).BundleInfo;

                Assert.Equal("VideoXpert OpsCenter", bundleInfo.BundleAttributes.DisplayName);
                Assert.Equal(new[] { "TightVncPackage:TightVNC:Remote desktop", "OpsCenterMsi:OpsCenter:" },
                    bundleInfo.Packages.Select(p => p.Id + ":" + p.DisplayName + ":" + p.Description).ToArray());
            }
            finally
            {
                // Deleted in finally so a failed assertion doesn't leave a data file beside the
                // assembly for later tests.
                File.Delete(dataFile);
            }
        }
    }
}
