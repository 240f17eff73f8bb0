/*
 * Holds the state shared by BootstrapperApplication and the view models. It wraps the
 * bootstrapper's Command and Engine and holds the planned action, upgrade flag, NtpServerAddress
 * and final exit code. It also reads the installing version from the engine and the installed
 * version from the registry. Bundle info is loaded on first access and cached, and ErrorHandled is
 * backed by a static field, so every instance sees one flag.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using BravaVia.Utilities;

namespace BravaVia
{
    public class Model
    {
        private BundleInfo _bundleInfo;
        private bool upgrade;
        private static bool errorHandled;


        /// <summary>
        /// OpsCenter Model
        /// </summary>
        /// <param name="bootstrapper">bootstrapper</param>
        public Model(BootstrapperApplication bootstrapper)
        {
            Bootstrapper = bootstrapper;
            upgrade = false;
        }

        #region Public Methods

        /// <summary>
        /// Bootstrapper
        /// </summary>
        public BootstrapperApplication Bootstrapper { get; private set; }

        /// <summary>
        /// Command
        /// </summary>
        public Command Command
        {
            get { return Bootstrapper.Command; }
        }

        /// <summary>
        /// Engine
        /// </summary>
        public Engine Engine
        {
            get { return Bootstrapper.Engine; }
        }

        /// <summary>
        /// Final result
        /// </summary>
        public int FinalResult { get; set; }

        /// <summary>
        /// Bundle information
        /// </summary>
        public BundleInfo BundleInfo
        {
            get
            {
                // Loaded on first read and cached; a null result from Load would be retried on the
                // next read.
                if (_bundleInfo == null)
                {
                    _bundleInfo = BundleInfoLoader.Load();
                }

                return _bundleInfo;
            }
        }

        /// <summary>
        /// LaunchAction
        /// </summary>
        public LaunchAction PlannedAction { get; set; }

        public bool ErrorHandled
        {
            get
            {
                return errorHandled;
            }
            set
            {
                errorHandled = value;
            }
        }

        public bool Upgrade 
        { 
            get 
            { 
                return upgrade; 
            }
            set 
            {
                upgrade = value;
            }
        }

        public string NtpServerAddress { get; set; }
        #endregion

        public Version GetInstallingOpsCenterVersion()
        {
            // Bundle version from the engine's WixBundleVersion variable; Run compares it with the
            // installed version to skip a silent reinstall of the same version.
            return Engine.VersionVariables["WixBundleVersion"];
        }

        public Version GetInstalledOpsCenterVersion()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Dranetia\OpsCenter"))
            {
                if (key != null)
                {
                    var versionObject = key.GetValue("CurrentVersion");
                    return versionObject != null ? new Version(versionObject.ToString()) : new Version();
                }
            }

            return null;
        }

    }
}
