using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Modules;
using Unity;
using Xunit;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// Tamper validation: a signed export checks as tamper free, and as possibly tampered once a clip changes.
    /// </summary>
    public class TamperValidationTests : IDisposable
    {
        // A self-signed test certificate (CN=Export signer, RSA 1024) and its private key.
        private const string CertificateBase64 =
            "MIICDjCCAXegAwIBAgIUcl41flLIgVH4nI6+P6SDTemz22owDQYJKoZIhvcNAQELBQAwGDEWMBQGA1UEAwwNRXhwb3J0IHNpZ25l"
            + "cjAgFw0yNjEyMTMxMDM4NDZaGA8yMTI2MTExOTEwMzg0NlowGDEWMBQGA1UEAwwNRXhwb3J0IHNpZ25lcjCBnzANBgkqhkiG9w0B"
            + "AQEFAAOBjQAwgYkCgYEAsoA7AIviNEtIi68w6D+0QbT3EqVgoeU3GwVh5d9BGPyQ5udWXWnqwv9WpNpV7PNZ/npIgtNsKqTjFj68"
            + "F6SKsmEHXo/ZDDwKYSRQ8d2g+r9ALNjglSgcGY3biJuVfTyZ2pJ1p2xlt8YwCs+mbpNnHRq1KU4+kjRhIukY9oLXgPkCAwEAAaNT"
            + "MFEwHQYDVR0OBBYEFLNZd0lfi1bAX/arldNhT1J+mZeUMB8GA1UdIwQYMBaAFLNZd0lfi1bAX/arldNhT1J+mZeUMA8GA1UdEwEB"
            + "/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADgYEANT3930v126n9o/Q5lgjuriGU2vm9PAbKSc/sIVL32K892Lgl5k5znhm2hGha4Oyd"
            + "WvgZOSBdPgMXJpSGBfOkn1S09lniR8Hy6VmrzmMuO86nO7q9rO1nL4BHfGAAucd43Y8dm++u1+F7nOgSvY+Bbt6TPMLX+3g7vkc2"
            + "GcgOZJc=";

        private const string PrivateKeyXml =
            "<RSAKeyValue><Modulus>soA7AIviNEtIi68w6D+0QbT3EqVgoeU3GwVh5d9BGPyQ5udWXWnqwv9WpNpV7PNZ/npIgtNsKqTjFj"
            + "68F6SKsmEHXo/ZDDwKYSRQ8d2g+r9ALNjglSgcGY3biJuVfTyZ2pJ1p2xlt8YwCs+mbpNnHRq1KU4+kjRhIukY9oLXgPk=</Modu"
            + "lus><Exponent>AQAB</Exponent><P>5jFHY7e0VSB4nCD/jk6tcA/1hmm9H5a2rSKoaUjOyeFhMW45SYkju5/4Ecx0EXmpS6AA"
            + "NnmSWMdhKXDSNeJ5JQ==</P><Q>xoNb07dAvFDuvoWp904v+8jUUn9lrMovr5nrbbljlFh5A1Vv1KcAHt/NFs5uHOZI+b25T51/y"
            + "qSgJlThD1NSRQ==</Q><DP>gSpJqrScJeAwjTse6xVO0MDDvoZ6rsz8+C2oXluSXUlwJjJ5RsADIvbiVeppfpzL2DmRpP+WlOZbq"
            + "Ms7ySypWQ==</DP><DQ>t3GYH/OOPPfFSAaY5FI6gUA7BOl5ec11d56TMthIr0N6wJvpNegFcoJ6MYMdulMMSM0MPAhdmVO8Mu/o"
            + "8pKayQ==</DQ><InverseQ>jnkZMNG8QtfFwS0/ZB31i/sqjQBp7gAWKf7w8gRjffEXnTD70WSd5WzAWxgfo+HAiuJW2J96UyZ1L"
            + "IjbDkfEEg==</InverseQ><D>ZHT8P7N567pOqqY+3QY1GSGSR0EhYBuS5rchwG/jv/8sQXcCSPI59+Ihzgc+gmr2Q9xoAJCh+GH"
            + "xl2xZCOlGUGo7gUoh8sW7cCCJn8tBDYwJzFKH3Sk48nd7l38l8eWym6IfcSJszsG+44Q+YJXe8cE9QyCe8lkYy/7xOA9webE=</D"
            + "></RSAKeyValue>";

        private readonly ExportFiles _files = new ExportFiles();

        public void Dispose()
        {
            _files.Dispose();
        }

        [Fact]
        public void SignedExportIsTamperFreeUntilAClipChanges()
        {
            var container = new UnityContainer();
            // The factory comes from a container with the Primary module registered, not built by
            // hand.
            new Bootstrapper(container).RegisterModule<Primary>();
            var factory = container.Resolve<IExportModelFactory>();

            string clip = _files.Mkv("Lobby@2016-03-01T01_16_59Z.mkv", TimeSpan.FromSeconds(5), DateTime.UtcNow, false);
            // The playlist entry must match the clip's file name inside the zip.
            string playlist = _files.Text("export.m3u", "Lobby@2016-03-01T01_16_59Z.mkv\n");
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(PrivateKeyXml);
                string certificateFile = PathWithBytes("export.certificate", Convert.FromBase64String(CertificateBase64));

                // The signature covers the playlist followed by its clips.
                byte[] signed = File.ReadAllBytes(playlist).Concat(File.ReadAllBytes(clip)).ToArray();
                // SignData with "SHA1" gives a PKCS#1 v1.5 signature over the SHA-1 hash of the
                // playlist and clip bytes.
                string signatureFile = PathWithBytes("export.signature", rsa.SignData(signed, "SHA1"));

                // The genuine zip must be made before the clip is changed. Both zips carry the
                // same signature and certificate, so only the clip bytes differ.
                string genuine = _files.Zip("genuine.zip", playlist, clip, signatureFile, certificateFile);
                File.AppendAllText(clip, "changed");
                string tampered = _files.Zip("tampered.zip", playlist, clip, signatureFile, certificateFile);

                Assert.Equal(ExportZipFileModel.TamperValidationResult.TamperFree, LoadAndValidate(factory, genuine));
                Assert.Equal(ExportZipFileModel.TamperValidationResult.PossiblyTampered, LoadAndValidate(factory, tampered));
            }
        }

        private static ExportZipFileModel.TamperValidationResult LoadAndValidate(IExportModelFactory factory, string zip)
        {
            using (ExportZipFileModel export = factory.CreateExportZipFileModel(new FileInfo(zip)))
            {
                export.Load();
                // A failed load would make the validation result meaningless, so load success is
                // asserted first.
                Assert.True(export.IsLoadSuccessful);
                return export.IsSignatureValid;
            }
        }

        private string PathWithBytes(string name, byte[] bytes)
        {
            string path = _files.PathOf(name);
            File.WriteAllBytes(path, bytes);
            return path;
        }
    }
}
