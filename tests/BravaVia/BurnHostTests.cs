using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;
using Model = BravaVia.Model;

namespace Dranetia.Phoenix.Tests.BravaVia
{
    public class BurnHostTests
    {
        /// <summary>
        /// Burn's managed host creates an AppDomain configured by BootstrapperCore.config and asks
        /// the factory for the bootstrapper application; the Model then reads the bundle version
        /// from the engine.
        /// </summary>
        [Fact]
        public void Burn_LoadsBravaViaThroughItsConfig_AndTheModelReadsTheBundleVersion()
        {
            // The build output, not a runner's shadow copy, holds the config beside the assemblies.
            string folder = Path.GetDirectoryName(new Uri(typeof(BurnHost).Assembly.CodeBase).LocalPath);
            // ApplicationBase points the new domain at the build folder, so it loads the test and
            // BravaVia assemblies from there.
            var setup = new AppDomainSetup
            {
                ApplicationBase = folder,
                ConfigurationFile = Path.Combine(folder, "BootstrapperCore.config")
            };
            // A separate domain is needed because a domain's configuration file is fixed when it
            // is created. The test's own domain runs under the runner's config, not
            // BootstrapperCore.config.
            AppDomain domain = AppDomain.CreateDomain("BurnHost", null, setup);
            try
            {
                // BurnHost derives from MarshalByRefObject, so this is a proxy and its calls run
                // inside the new domain.
                var host = (BurnHost)domain.CreateInstanceAndUnwrap(typeof(BurnHost).Assembly.FullName, typeof(BurnHost).FullName);

                Assert.Equal("BravaVia.BootstrapperApplication|3.5.1.22", host.CreateAndReadBundleVersion(new Version(3, 5, 1, 22)));
            }
            finally
            {
                // Unloaded in finally so the domain and the assemblies it loaded go away even when
                // the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>Runs inside the Burn host's AppDomain.</summary>
        public class BurnHost : MarshalByRefObject
        {
            public string CreateAndReadBundleVersion(Version bundleVersion)
            {
                var engine = new EngineStandIn();
                engine.SetVariableVersion("WixBundleVersion", (long)bundleVersion.Major << 48 | (long)bundleVersion.Minor << 32 | (long)bundleVersion.Build << 16 | (long)bundleVersion.Revision);
                var command = new Command();
                // Runs under the domain's BootstrapperCore.config, which names the assembly whose
                // bootstrapper application the factory creates.
                IBootstrapperApplication application = new BootstrapperApplicationFactory().Create(engine, ref command);

                // The cast throws if the config yields any other application type.
                var model = new Model((global::BravaVia.BootstrapperApplication)application);
                // The result is the application's type name and the version, joined by "|", as the
                // test expects.
                return application.GetType().FullName + "|" + model.GetInstallingOpsCenterVersion();
            }
        }

        /// <summary>Burn's variable store, the only part of the engine these calls reach.</summary>
        private class EngineStandIn : IBootstrapperEngine
        {
            /// <summary>
            /// An unset variable returns this HRESULT instead of 0, so reading a version never set
            /// is reported as a failure.
            /// </summary>
            private const int E_NOTFOUND = unchecked((int)0x80070490);
            private readonly Dictionary<string, long> versions = new Dictionary<string, long>();

            public int GetVariableVersion(string wzVariable, out long pqwValue)
            {
                return versions.TryGetValue(wzVariable, out pqwValue) ? 0 : E_NOTFOUND;
            }

            public void SetVariableVersion(string wzVariable, long qwValue)
            {
                versions[wzVariable] = qwValue;
            }

            /// <summary>
            /// Messages are dropped rather than thrown on, so code that only logs can run against
            /// this engine.
            /// </summary>
            public void Log(LogLevel level, string wzMessage)
            {
            }

            /// <summary>
            /// Every other engine call throws, so a test fails at once if the Model reaches beyond
            /// the variable store.
            /// </summary>
            public void GetPackageCount(out int pcPackages) { throw new NotSupportedException(); }
            public int GetVariableNumeric(string wzVariable, out long pllValue) { throw new NotSupportedException(); }
            public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue) { throw new NotSupportedException(); }
            public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }
            public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }
            public void EvaluateCondition(string wzCondition, out bool pf) { throw new NotSupportedException(); }
            public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotSupportedException(); }
            public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotSupportedException(); }
            public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { throw new NotSupportedException(); }
            public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { throw new NotSupportedException(); }
            public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { throw new NotSupportedException(); }
            public void SetVariableNumeric(string wzVariable, long llValue) { throw new NotSupportedException(); }
            public void SetVariableString(string wzVariable, IntPtr wzValue) { throw new NotSupportedException(); }
            public void CloseSplashScreen() { throw new NotSupportedException(); }
            public void Detect(IntPtr hwndParent) { throw new NotSupportedException(); }
            public void Plan(LaunchAction action) { throw new NotSupportedException(); }
            public int Elevate(IntPtr hwndParent) { throw new NotSupportedException(); }
            public void Apply(IntPtr hwndParent) { throw new NotSupportedException(); }
            public void Quit(int dwExitCode) { throw new NotSupportedException(); }
            public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { throw new NotSupportedException(); }
        }
    }
}
