using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    /// <summary>
    /// Allows every plug-in icon the shell gives; with logging on, each icon is logged as its
    /// base64 image (<see cref="IMAGE_FORMAT"/>) with the file it came from.
    /// </summary>
    public class PluginIconManager : IPluginIconManager
    {
        public static readonly ImageFormat IMAGE_FORMAT = ImageFormat.Png;

        public bool IsLoggingEnabled { get; set; }

        public bool AllowIcon(Bitmap icon, string path)
        {
            if (icon == null)
            {
                return false;
            }

            if (IsLoggingEnabled)
            {
                using (var stream = new MemoryStream())
                {
                    icon.Save(stream, IMAGE_FORMAT);
                    Log.InfoFormat("Plugin icon of {0}: {1}", path, Convert.ToBase64String(stream.ToArray()));
                }
            }
            return true;
        }
    }
}
