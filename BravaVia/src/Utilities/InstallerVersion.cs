/*
 * Holds one installer version string, shared process-wide through a static settable property.
 */
using System;

namespace BravaVia.Utilities
{
    public static class InstallerVersion
    {

        public static string Version
        {
            get; set;
        }
    }
}
