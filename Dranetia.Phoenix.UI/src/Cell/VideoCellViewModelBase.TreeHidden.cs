/*
 * Returns a video cell to an idle baseline when its tree is hidden, resetting timestamp, full
 * view, loop timer, audio, popup, maximized view and zoom-to-box. Playback and PTZ state are each
 * backed up before their event registrations or helper are torn down, so the saved state reflects
 * the cell as last shown. PTZ is deactivated only for cells driven by joystick or keyboard or in a
 * sync group, and the stream error is cleared last.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using JetBrains.Annotations;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Audio;
using Dranetia.Phoenix.UI.Cell.Playback;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell
{
    using Util;
    using Common.Playback;
    using Tucson;

    /// <summary>
    /// Base class for a video cell (used by both live and playback)
    /// </summary>
    public partial class VideoCellViewModelBase : CellViewModelBase, ICanPtz, ICanMousePtz, Dranetia.Phoenix.UI.Tucson.Core.IHaveTucsonController, Dranetia.Phoenix.Interfaces.Dimensions.IHaveSize, ICanDoPlayback, System.ComponentModel.INotifyPropertyChanged, Dranetia.Phoenix.Common.Interfaces.ICanCleanup, GalaSoft.MvvmLight.ICleanup, IEditBookmarkView, IReceiveStreamMessages, Dranetia.Phoenix.UI.Tucson.Controls.IHaveElement, Dranetia.Phoenix.UI.Util.Shutdown.ICanShutdown, Dranetia.Phoenix.UI.Dialogs.IActionableItem, Dranetia.Phoenix.UI.Cell.Plugin.ICanToggleFullScreen, IHaveEscapeKeyHandler, IHaveAuxAndRelays, Dranetia.Phoenix.UI.Cell.Analytics.ICellAdvancedAnalyticsSupport
    {

        private async Task OnTreeHidden()
        {
            Timestamp = UNIX_EPOCH;
            IsFullViewEnabled = false;
            DisposeLoopTimer();
            // dispose of this dispatch timer as potential to be racy
            var audioView = AudioViewModel;
            // AudioViewModel is read once into a local so the null check and the Stop call use the
            // same instance; the stop is not awaited here.
            audioView?.Stop().RunAsync();
            _cellVcrControlsViewModel?.CloseJumpToPopup();
            if (IsMaximizedCellActivated && !IsMaximizedCellRefreshActivated)
            {
                MaximizeCellCommand.Execute(null);
            }
            IsZoomToBoxActive = false;
            BackupSinglePlaybackState();
            UnregisterForAllPlaybackManagerEvents();

            // Only a camera cell with no stream error forgets its data source; a cell showing an
            // error, or holding other content, keeps its DataSourceID. This test must run before
            // StreamErrorMessage is reset below, or every cell would pass it.
            if (CellInfo.DataSourceID != null && StreamErrorMessage == NoErrorStreamMessage.Instance && CellInfo.ContentType == CellContentType.Camera)
            {
                CellInfo.DataSourceID = null;
            }

            BackupPtzState();
            CellPtzHelper.Dispose();
            if (Status == CameraPtzStatus.Active && (WantsJoystickOrKeyboardInput || IsInSyncGroup))
            {
                await DeactivatePtz();
            }

            // Status is read again after the first await, so this check sees any change
            // DeactivatePtz made; both deactivations need joystick or keyboard input or a sync
            // group.
            if (Status == CameraPtzStatus.DigitalActive && (WantsJoystickOrKeyboardInput || IsInSyncGroup))
            {
                await DeactivateDigitalPtz();
            }
            StreamErrorMessage = NoErrorStreamMessage.Instance;
            OnWarningCleared();
        }
    }
}
