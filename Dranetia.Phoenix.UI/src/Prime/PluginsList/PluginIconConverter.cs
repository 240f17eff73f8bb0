/*
 * WPF value converter that turns a PluginMetaData into an icon image taken from the shell
 * thumbnail of the plugin's assembly file. A single IPluginIconManager is resolved in the static
 * constructor and shared by every converter instance. Convert asks that manager whether the small
 * thumbnail is allowed and, if so, returns the medium thumbnail; in every other case it returns
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Microsoft.WindowsAPICodePack.Shell;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.Properties;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    public class PluginIconConverter : IValueConverter
    {
        private static readonly IPluginIconManager _pluginIconManager;

        /// <summary>
        /// Runs once per process, before first use, so icon logging follows the
        /// EnablePluginIconLogging setting as it was read at that moment.
        /// </summary>
        static PluginIconConverter()
        {
            _pluginIconManager = CommonViewModelLocator.Resolve<IPluginIconManager>();
            _pluginIconManager.IsLoggingEnabled = Settings.Default.EnablePluginIconLogging;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PluginMetaData meta = null;
            try
            {
                // Any other value, including null, skips the shell lookup and falls through to
                // return null.
                meta = value as PluginMetaData;
                if (meta is not null)
                {
                    using (var shell = ShellFile.FromFilePath(meta.FullAssemblyPath))
                    {
                        // The small bitmap is checked and the medium bitmap is returned. A
                        // refusal, like a thrown exception, yields null. The ShellFile is disposed
                        // when the using block ends.
                        if (_pluginIconManager.AllowIcon(shell.Thumbnail.SmallBitmap, meta.FullAssemblyPath))
                            return shell.Thumbnail.MediumBitmapSource;
                    }
                }
            }
            catch (Exception ex)
            {
                // meta?.Name keeps the log call from throwing when meta was never set.
                Log.WarnException("Error retrieving plugin icon for " + meta?.Name + ".", ex);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private static void RetrieveIconBase64String(string grabIconFrom)
        {
            using (ShellFile shell = ShellFile.FromFilePath(grabIconFrom))
                shell.Thumbnail.SmallBitmap.ToBase64String(PluginIconManager.IMAGE_FORMAT).CopyToClipboard();
        }
    }
}
