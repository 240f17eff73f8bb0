using System.Drawing;

namespace Dranetia.Phoenix.UI.Prime.PluginsList
{
    /// <summary>
    /// Decides whether the shell icon of a plug-in's file is shown in the plug-in list.
    /// </summary>
    public interface IPluginIconManager
    {
        bool IsLoggingEnabled { get; set; }

        bool AllowIcon(Bitmap icon, string path);
    }
}
