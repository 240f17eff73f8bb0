using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Controls;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Util.Shutdown;
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    /// <summary>
    /// A plugin that can dock itself is relative to the hosting control within a video cell or specifically to the cell.
    /// </summary>
    public interface ICanDockAPlugin
    {
        /// <summary>
        /// The dock location of the plugin within the parent control
        /// </summary>
        Dock DockLocation { get; set; }
        /// <summary>
        /// The  min width of the plugin in pixels
        /// </summary>
        double PluginMinWidth { get; set;  }
        /// <summary>
        /// The min height of the plugin in pixels
        /// </summary>
        double PluginMinHeight { get; set; }
        /// <summary>
        /// The max width of the plugin in pixels
        /// </summary>
        double PluginMaxWidth { get; set; }
        /// <summary>
        /// The max height of the plugin in pixels
        /// </summary>
        double PluginMaxHeight { get; set; }
        /// <summary>
        /// The percentage width of the plugin when the parent cell is resized
        /// </summary>
        double PluginPercentageWidth { get; set; }
        /// <summary>
        /// The percentage height of the plugin when the parent cell is resized
        /// </summary>
        double PluginPercentageHeight { get; set; }
        /// <summary>
        /// Determines if a plugin should ignore its set <see cref="DockLocation"/> and always stay at the top of the cell
        /// </summary>
        bool IgnoreDockLocation { get; set; }
    }

    /// <summary>
    /// Implemented by a plugin host that can switch its cell to full screen.
    /// </summary>
    public interface ICanToggleFullScreen
    {
        void ToggleFullScreen();
    }

    /// <summary>
    /// View model for a plugin hosted inside a video cell; it also accepts drops, docks within the
    /// cell and takes part in cleanup.
    /// </summary>
    public interface IPluginViewModel : ICanBeDropTarget, ICanDockAPlugin, ICleanup
    {
        bool HasPlugin { get; }
        PluginModel Plugin { get; }
        /// <summary>
        /// Native window handles of the plugin and of its video window, kept as int for interop
        /// with the plugin process.
        /// </summary>
        int PluginWindowHandle { get; set; }
        int PluginVideoWindowHandle { get; set; }

        /// <summary>
        /// Size of the area the overlay draws into, read by the plugin when it renders over the
        /// video.
        /// </summary>
        double OverlayDrawingWidth { get; }
        double OverlayDrawingHeight { get; }
        PhxShutdownStatus ShutdownStatus { get; set; }
        /// <summary>
        /// Ends the plugin right away; cancelClose is passed through so a pending close can be
        /// abandoned.
        /// </summary>
        void ForceShutdown(bool cancelClose = false);
        /// <summary>
        /// Returns the plugin state as a string; LoadPluginAsync takes such a string back to
        /// restore it.
        /// </summary>
        Task<string> GetPluginState();
        Task LoadPluginAsync(string pluginId, string pluginKey, string pluginState, ElementCreationMonitor elementCreationMonitor, Tucson.Core.ITucsonController tucsonController);
        void OnVideoRemoved();
        /// <summary>
        /// Keeps the plugin in step with the cell's aspect ratio and rotation whenever the video
        /// changes.
        /// </summary>
        void OnVideoCellChange(double aspectRatio, VideoRotation rotation);
        void ResetState();
        /// <summary>
        /// Orderly async shutdown, as opposed to ForceShutdown.
        /// </summary>
        Task ShutdownPlugin(bool cancelClose = false);
        event PropertyChangedEventHandler PropertyChanged;
    }
}
