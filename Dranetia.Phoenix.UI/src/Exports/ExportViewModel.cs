namespace Dranetia.Phoenix.UI.Exports;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

public class ExportViewModel : SeViewModelBase
{
    /// <summary>
    /// The requested export playlist
    /// </summary>
    private ExportPlaylistModel _exportPlaylist;

    /// <summary>
    /// Provides access to the global window manager
    /// </summary>
    private readonly IGlobalWindowManager _globalWindowManager;

    /// <summary>
    /// Command to delete a clip from the export playlist
    /// </summary>
    public RelayCommand<IList> DeleteClipCommand { get; private set; }

    /// <summary>
    /// Command to export the current playlist
    /// </summary>
    public RelayCommand ExportPlaylistCommand { get; private set; }

    /// <summary>
    /// Command to retrim a clip from the export playlist grid
    /// </summary>
    public RelayCommand<object> RetrimClipCommand { get; private set; }

    public RelayCommand ApplyRetrimWindowCommand { get; private set; }
    public RelayCommand CancelRetrimWindowCommand { get; private set; }
    public RelayCommand<ExportClipModel> ApplyRetrimInTimelineCommand { get; private set; }
    public RelayCommand<ExportClipModel> CancelRetrimInTimelineCommand { get; private set; }
    public RelayCommand<ExportClipModel> NextRetrimClipCommand { get; private set; }
    public RelayCommand<ExportClipModel> PreviousRetrimClipCommand { get; private set; }
    public RelayCommand ToggleRetrimModeCommand { get; private set; }
    public RelayCommand<ExportClipModel> PreviewPlaylistCommand { get; private set; }
    public RelayCommand<EventArgs> ClipsRearrangedCommand { get; private set; }


    private readonly ISecurityManager _securityManager;

    private bool _canExportPlaylist;

    private readonly ExportManager _exportManager;

    private ExportClipModel _retrimClip;

    public ExportViewModel(
        IGlobalWindowManager globalWindowManager,
        ISecurityManager securityManager,
        ExportManager exportManager,
        PrimeDockManager primeDockManager,
        IViewModelFactory viewModelFactory) : base()
    {
        this.DeleteClipCommand = new RelayCommand<IList>(this.ExecuteDeleteClipCommand, this.CanExecuteDeleteClipCommand);
        this.ExportPlaylistCommand = new RelayCommand(this.ExecuteExportPlaylistCommand, this.CanExecuteExportPlaylistCommand);
        this.RetrimClipCommand = new RelayCommand<object>(this.ExecuteRetrimClipCommand, this.CanExecuteRetrimClipCommand);
        this.ApplyRetrimWindowCommand = new RelayCommand(this.ExecuteApplyRetrimWindowCommand, this.CanExecuteApplyRetrimWindowCommand);
        this.CancelRetrimWindowCommand = new RelayCommand(this.ExecuteCancelRetrimWindowCommand);
        this.ApplyRetrimInTimelineCommand = new RelayCommand<ExportClipModel>(this.ExecuteApplyRetrimInTimelineCommand, this.CanExecuteApplyRetrimInTimelineCommand);
        this.CancelRetrimInTimelineCommand = new RelayCommand<ExportClipModel>(this.ExecuteCancelRetrimInTimelineCommand, this.CanExecuteCancelRetrimInTimelineCommand);
        this.NextRetrimClipCommand = new RelayCommand<ExportClipModel>(this.ExecuteNextRetrimClipCommand, this.CanExecuteNextRetrimClipCommand);
        this.PreviousRetrimClipCommand = new RelayCommand<ExportClipModel>(this.ExecutePreviousRetrimClipCommand, this.CanExecutePreviousRetrimClipCommand);
        this.ToggleRetrimModeCommand = new RelayCommand(this.ExecuteToggleRetrimModeCommand);
        this.PreviewPlaylistCommand = new RelayCommand<ExportClipModel>(this.ExecutePreviewPlaylistCommand, this.CanExecutePreviewPlaylistCommand);
        this.ClipsRearrangedCommand = new RelayCommand<EventArgs>(this.ExecuteClipsRearrangedCommand);

        _globalWindowManager = globalWindowManager;
        _securityManager = securityManager;
        _exportManager = exportManager;
        _primeDockManager = primeDockManager;
        _viewModelFactory = viewModelFactory;
    }

    public void NewPlaylist()
    {
        // The existing playlist instance is reused and emptied, so views bound to it stay
        // attached.
        if (ExportPlaylist == null)
        {
            ExportPlaylist = new ExportPlaylistModel();
        }
        ExportPlaylist.Clear();
        CheckIsDirty();
    }

    /// <summary>
    /// Indicates whether or not the user can export the current playlist. This property is used
    /// only to determine whether or not to display the message about the clips in the playlist not
    /// being exportable. Role permissions are checked to enable/disable the export button.
    /// </summary>
    public bool CanExportPlaylist
    {
        get { return _canExportPlaylist; }
        set { Set(ref _canExportPlaylist, value); }
    }

    /// <summary>
    /// Callers start this without awaiting it (RunAsync), so CanExportPlaylist can briefly reflect
    /// the previous playlist contents after a change.
    /// </summary>
    private async Task SetCanExportPlaylist()
    {
        // Clips without a DataSource are ignored, so a playlist holding only such clips gives zero
        // system IDs and cannot be exported.
        var validClips = ExportPlaylist.Clips.Where(c => c.DataSource != null);
        var validSystemIds = validClips.Select(c => c.DataSource.SystemId).Distinct().ToList();
        bool canExport = false;
        if (validSystemIds.Count == 1)
        {
            canExport = true;
        }
        else
        {
            // When the clips report more than one SystemId they may still be exportable together
            // if every client shares one cached system and every data source is newer than
            // SERENITY_VERSION_55.
            var validCachedSystemIds = validClips.Select(c => c.DataSource.Client.CachedSystem.ID).Distinct().ToList();
            if (validCachedSystemIds.Count == 1 && validClips.All(c => c.DataSource.ApiVersion > SerConstants.SERENITY_VERSION_55))
            {
                canExport = true;
            }
        }

        if (!canExport)
        {
            CanExportPlaylist = false;
            return;
        }

        // When allowed through the cached-system path, the permission check still uses the first
        // reported SystemId.
        var systemId = validSystemIds.First();
        try
        {
            // The permission query is asynchronous; any failure is logged and treated as no
            // permission.
            CanExportPlaylist = await _exportManager.CheckHasAddExportPermission(systemId);
        }
        catch (Exception ex)
        {
            Log.DebugException(ex);
            CanExportPlaylist = false;
        }
    }

    public ExportPlaylistModel ExportPlaylist
    {
        get { return _exportPlaylist; }
        set
        {
            if (_exportPlaylist != value)
            {
                _exportPlaylist = value;
                NotifyPropertyChanged(nameof(ExportPlaylist));
            }
        }
    }

    private ExportPlaylistView _exportPlaylistView;
    public ExportPlaylistView ExportPlaylistView { set => _exportPlaylistView = value; }

    private void CheckIsDirty()
    {
        TabViewModel?.CheckIsDirty();
    }

    /// <summary>
    /// The timeline list box item (without contents) that is hosting the retim window
    /// </summary>
    private ListBoxItem _retrimListBoxItem;

    private readonly PrimeDockManager _primeDockManager;
    private readonly IViewModelFactory _viewModelFactory;
    private RetrimTabViewModel _retrimTabViewModel;
    private bool _isEnabled;

    public ListBoxItem RetrimListBoxItem
    {
        get => _retrimListBoxItem;
        set
        {
            if (_retrimListBoxItem != value)
            {
                _retrimListBoxItem = value;
                NotifyPropertyChanged(nameof(RetrimListBoxItem));
            }
        }
    }
    public InvestigationTabViewModel TabViewModel { get; set; }

    #region Delete clip command handling

    /// <summary>
    /// Determines whether or not the Delete clip command can execute
    /// </summary>
    /// <param name="clips">The list of clips to delete</param>
    /// <returns>True or False indicating whether the command can execute</returns>
    private bool CanExecuteDeleteClipCommand(IList clips)
    {
        // Validation: we will delete only if we have at least 1 item
        return clips is { Count: > 0 };
    }

    /// <summary>
    /// Executes the Delete clip command
    /// </summary>
    /// <param name="clips">The list of clips to delete</param>
    private void ExecuteDeleteClipCommand(IList clips)
    {
        // Validation: we will delete only if we have at least 1 item
        if (clips == null || clips.Count == 0)
            return;

        // The selection is copied first because removing clips from the playlist can change the
        // bound selected-items list while it is being enumerated.
        var clipsList = clips.Cast<ExportClipModel>().ToList();
        foreach (var clip in clipsList)
        {
            ExportPlaylist.Clips.Remove(clip);
            // The clip is also removed from the investigation timeline so the two views stay in
            // step.
            if (TabViewModel.AllTimelineClips.Contains(clip))
            {
                TabViewModel.AllTimelineClips.Remove(clip);
            }
        }

        SetCanExportPlaylist().RunAsync();
        CheckIsDirty();
    }

    #endregion

    #region Export playlist command handling

    /// <summary>
    /// Determines whether or not the Export playlist command can execute
    /// </summary>
    /// <returns>True or False indicating whether the command can execute</returns>
    private bool CanExecuteExportPlaylistCommand()
    {
        // Executing the command only if we have enough permissions & we have clips in the playlist
        return CanExportPlaylist && ExportPlaylist != null && ExportPlaylist.Clips.Count > 0;
    }

    /// <summary>
    /// Executes the Export playlist command
    /// </summary>
    private void ExecuteExportPlaylistCommand()
    {
        // Get the selected workspace name or untitled playlist name if no workspace
        var exportName = PhoenixStrings.UntitledExportPlaylistName;
        // The tab name is used only when it has a value; otherwise the untitled playlist name is
        // kept.
        if (TabViewModel != null && (TabViewModel.TabDefinition != null && TabViewModel.TabDefinition.Name.HasValue()))
        {
            exportName = TabViewModel.TabDefinition.Name;
        }

        var parentWindow = _exportPlaylistView.FindVisualParent<Window>();
        IDispatcher parentDispatcher = null;
        if (parentWindow != null)
        {
            // The dialog receives the parent window's dispatcher, or null if the view is not
            // hosted in a window.
            parentDispatcher = new ApplicationDispatcher(parentWindow.Dispatcher);
        }

        var viewModel = new StartExportDialogViewModel(_globalWindowManager, _securityManager, parentDispatcher, this, exportName);
        _globalWindowManager.ShowStartExportDialog(viewModel);
    }

    #endregion

    public ExportSerenityManager ExportSerenityManager => _exportManager.ExportSerenityManager;

    public ExportClipModel AddTrimmedClip(TrimmedClipModel trimmedClip, ISecurityManager securityManager = null)
    {
        ExportClipModel newExportModel = null;
        if (trimmedClip != null)
        {
            try
            {
                // Without a security manager the clip is built without security context or a
                // back-reference to this view model.
                newExportModel = (null == securityManager) ? new ExportClipModel(trimmedClip) : new ExportClipModel(trimmedClip, securityManager, this);
                ExportPlaylist.Clips.Add(newExportModel);
                SetCanExportPlaylist().RunAsync();
            }
            catch (Exception ex)
            {
                // A failure to build or add the clip is only logged, and the method returns null.
                Log.DebugException(ex);
            }
        }
        return newExportModel;
    }

    /// <summary>
    /// Gets the clip model from a clip grid or list view source.
    /// </summary>
    /// <param name="source">Source object.</param>
    /// <returns>Clip model.</returns>
    private ExportClipModel GetClipFromObject(object source)
    {
        var clipsList = source as IList;
        // For a list source, such as grid selected items, only the first item is used; a non-list
        // source is treated as a clip directly.
        if (clipsList != null && clipsList.Count > 0)
        {
            // We always operate on first element because this command needs only one item
            var clip = clipsList[0] as ExportClipModel;

            // DataGrid Binding to DateTime converter.  All of our DateTime objects are UTC.
            // When DataGrid Binds, it assumes we 'meant' to be localtime so it converts UTC DateTime to local DateTime.
            // DateTimeKind.Local is the snag.  So, we force the 'Kind' to UTC before doing the retrim.
            if (clip != null)
            {
                clip.SavedStart = DateTime.SpecifyKind(clip.SavedStart, DateTimeKind.Utc);
                clip.SavedEnd = DateTime.SpecifyKind(clip.SavedEnd, DateTimeKind.Utc);
            }
            return clip;
        }

        return source as ExportClipModel;
    }

    /// <summary>
    /// Retrim command indicates whether the command can execute.
    /// </summary>
    /// <returns>True if the command can execute.</returns>
    private bool CanExecuteRetrimClipCommand(object source)
    {
        var clip = GetClipFromObject(source);
        return (null != clip);
    }

    /// <summary>
    /// Execute the retrim command.
    /// </summary>
    private void ExecuteRetrimClipCommand(object source)
    {
        var clip = GetClipFromObject(source);
        if (clip == null || _exportRetrimWindow != null)
            return;

        // An existing RetrimClip is kept, so the window opens on the clip already being retrimmed
        // rather than on the clicked one.
        if (RetrimClip == null)
        {
            RetrimClip = clip;
        }
        ShowRetrimWindow(ExportRetrimMode.RETRIM);
    }

    /// <summary>
    /// Apply command key indicates whether the command can execute.
    /// </summary>
    /// <returns>True if the command can execute.</returns>
    private bool CanExecuteApplyRetrimWindowCommand()
    {
        return (null != RetrimClip && RetrimClip.IsDirty);
    }

    /// <summary>
    /// Execute the apply command.
    /// </summary>
    private void ExecuteApplyRetrimWindowCommand()
    {
        if (null != RetrimClip)
        {
            RetrimClip.SaveEdit();
        }
        // The tab's dirty state is rechecked after saving, but before the window closes and its
        // Closed handler clears RetrimClip.
        CheckIsDirty();
        _exportRetrimWindow?.Close();
    }

    /// <summary>
    /// Execute the cancel command.
    /// </summary>
    private void ExecuteCancelRetrimWindowCommand()
    {
        if (null != RetrimClip)
        {
            RetrimClip.CancelEdit();
        }
        _exportRetrimWindow?.Close();
    }

    /// <summary>
    /// Apply command key indicates whether the command can execute.
    /// </summary>
    /// <returns>True if the command can execute.</returns>
    private bool CanExecuteApplyRetrimInTimelineCommand(ExportClipModel clip)
    {
        return (null != clip && clip.IsDirty);
    }

    /// <summary>
    /// Execute the apply command.
    /// </summary>
    private void ExecuteApplyRetrimInTimelineCommand(ExportClipModel clip)
    {
        if (null != clip)
        {
            clip.SaveEdit();
        }
        CheckIsDirty();
    }

    /// <summary>
    /// Cancel command indicates whether the command can execute.
    /// </summary>
    /// <returns>True if the command can execute.</returns>
    private bool CanExecuteCancelRetrimInTimelineCommand(ExportClipModel clip)
    {
        return (null != clip && clip.IsDirty);
    }

    /// <summary>
    /// Execute the cancel command.
    /// </summary>
    private void ExecuteCancelRetrimInTimelineCommand(ExportClipModel clip)
    {
        if (null != clip)
        {
            clip.CancelEdit();
        }
    }

    private bool CanExecuteNextRetrimClipCommand(ExportClipModel currentClip)
    {
        // Next and Previous are enabled only in preview mode, when no clip switch is already in
        // progress, and when the caller's clip matches the current RetrimClip; this blocks
        // repeated clicks during a change.
        if (null == RetrimTabViewModel ||
            RetrimTabViewModel.RetrimMode != ExportRetrimMode.PREVIEW ||
            RetrimTabViewModel.IsChangingClips ||
            !ExportClipModel.IsEquivalent(currentClip, RetrimClip) ||
            null == GetNextRetrimClip())
        {
            return false;
        }

        return true;
    }
    
    private void ExecuteNextRetrimClipCommand(ExportClipModel currentClip)
    {
        // IsChangingClips is set before switching clips so the CanExecute checks stay false until
        // RetrimTabViewModel clears it.
        RetrimTabViewModel.IsChangingClips = true;
        var newClip = GetNextRetrimClip();
        RetrimClip = newClip;
        RetrimTabViewModel.RetrimClip = RetrimClip;
    }

    private bool CanExecutePreviousRetrimClipCommand(ExportClipModel currentClip)
    {
        if (null == RetrimTabViewModel ||
            RetrimTabViewModel.RetrimMode != ExportRetrimMode.PREVIEW ||
            RetrimTabViewModel.IsChangingClips ||
            !ExportClipModel.IsEquivalent(currentClip, RetrimClip) ||
            null == GetPreviousRetrimClip())
        {
            return false;
        }

        return true;
    }
    
    private void ExecutePreviousRetrimClipCommand(ExportClipModel currentClip)
    {
        // As with Next, the flag blocks further navigation until the clip change finishes.
        RetrimTabViewModel.IsChangingClips = true;
        var newClip = GetPreviousRetrimClip();
        RetrimClip = newClip;
        RetrimTabViewModel.RetrimClip = RetrimClip;
    }

    private void ExecuteToggleRetrimModeCommand()
    {
        if (RetrimTabViewModel != null)
        {
            RetrimTabViewModel.RetrimMode = RetrimTabViewModel.RetrimMode == ExportRetrimMode.PREVIEW ? ExportRetrimMode.RETRIM : ExportRetrimMode.PREVIEW;
        }
    }

    private bool CanExecutePreviewPlaylistCommand(ExportClipModel startClip)
    {
        return ExportPlaylist != null && ExportPlaylist.Clips != null && ExportPlaylist.Clips.Count > 0 &&
            _exportRetrimWindow == null;
    }

    /// <summary>
    /// Execute Preview playlist command.  If a startClip is passed in, start playback with that
    /// clip.
    /// </summary>
    /// <param name="startClip"></param>
    private void ExecutePreviewPlaylistCommand(ExportClipModel startClip)
    {
        // With no start clip the preview begins at the first clip;
        // CanExecutePreviewPlaylistCommand guarantees the list is not empty.
        RetrimClip = startClip ?? ExportPlaylist.Clips[0];

        ShowRetrimWindow(ExportRetrimMode.PREVIEW);
    }

    private void ExecuteClipsRearrangedCommand(EventArgs args)
    {
        CheckIsDirty();
    }

    internal async Task<IReadOnlyCollection<IClipModel>> GetClips()
    {
        // A missing manager returns null instead of an empty list, so callers must check for null.
        if (ExportSerenityManager == null)
        {
            return null;
        }
        var lstClips = new List<IClipModel>();

        // Clips are fetched from the last 30 days up to now, in UTC.
        var clips = await ExportSerenityManager.SendGetClipsRequest(null, DateTime.UtcNow.AddDays(-30), DateTime.UtcNow, ClipType.None);
        lstClips.AddRange(clips);
        return lstClips;
    }

    public ExportClipModel RetrimClip
    {
        get => _retrimClip;
        set
        {
            if (_retrimClip != value)
            {
                _retrimClip = value;
                NotifyPropertyChanged(nameof(RetrimClip));
            }
        }
    }

    #region Retrim window

    // Reference to the retrim window
    private ExportRetrimWindow _exportRetrimWindow;


    internal PrimeDockPosition GetPrimeDockPosition(Window parentWindow)
    {
        // A dock position is returned only when the parent can dock the Prime view and currently
        // holds it; otherwise None.
        return parentWindow is ICanDockPrime primeWindow && _primeDockManager.IsPrimeHere(primeWindow)
            ? primeWindow.PrimeDockPosition
            : PrimeDockPosition.None;
    }

    /// <summary>
    /// Changes the mode of the Export Player, shows the export player window, and does any other
    /// prep/cleanup required to change modes.
    /// </summary>
    /// <param name="retrimMode">New retrim mode.</param>
    private void ShowRetrimWindow(ExportRetrimMode retrimMode)
    {
        // Only one retrim window may exist; callers check _exportRetrimWindow before calling, so
        // reaching this throw means that check was bypassed.
        if (null != _exportRetrimWindow)
        {
            throw new Exception("ExportRetrimWindow instance already exists.");
        }

        var parentWindow = _exportPlaylistView.FindVisualParent<Window>();

        // Without an owner window there is no dispatcher or HWND to hook, so the retrim window is
        // not opened.
        if (parentWindow == null)
        {
            Log.Warn("Error locating parent window.");
            return;
        }

        RetrimTabViewModel = _viewModelFactory.CreateRetrimTabViewModel(this, new ApplicationDispatcher(parentWindow.Dispatcher));

        // The suspend scope is held until ShowRetrimWindow returns, so mode and clip changes made
        // below do not trigger playback commands while the window is being built.
        using var suspendScope = RetrimTabViewModel.CurrentSyncPlaybackManager.StartSuspendCommands();
        {
            RetrimTabViewModel.RetrimMode = retrimMode;
            RetrimTabViewModel.RetrimClip = RetrimClip;


            var windowInteropHelper = new WindowInteropHelper(parentWindow);
            var hwndSource = HwndSource.FromHwnd(windowInteropHelper.Handle);

            _exportRetrimWindow = new ExportRetrimWindow();
            _exportRetrimWindow.Owner = parentWindow;
            _exportRetrimWindow.DataContext = this;
            _exportRetrimWindow.PrimeDockPosition = GetPrimeDockPosition(parentWindow);

            // Closed clears the window reference, RetrimClip and RetrimTabViewModel;
            // ExecuteRetrimClipCommand and CanExecutePreviewPlaylistCommand test
            // _exportRetrimWindow for null, so a new retrim or preview can start only after this
            // has run.
            _exportRetrimWindow.Closed += (s, e) =>
            {
                // Should only be true if parent window was open when retrim window was closed
                if (parentWindow != null)
                {
                    // The hook added below must be removed here; otherwise the parent window keeps
                    // swallowing WM_SYSCOMMAND after the retrim window is gone.
                    hwndSource.RemoveHook(this.WndProc);

                    // Ensures that parent window should be controllable after retrim window close
                    if (parentWindow.Content is FrameworkElement window)
                    {
                        window.IsEnabled = true;
                    }
                }
                _exportRetrimWindow.DataContext = null;
                _exportRetrimWindow = null;
                this.RetrimClip = null;
                // Cleanup runs before the reference is dropped, because nothing else in this class
                // keeps the retrim tab view model.
                this.RetrimTabViewModel.Cleanup();
                this.RetrimTabViewModel = null;
            };

            // The window is registered after the Closed handler is attached, so the handler is in
            // place before the window can be shown or closed.
            _globalWindowManager.RegisterWindow(_exportRetrimWindow);

            if (parentWindow != null)
            {
                // While the retrim window is open the parent ignores system commands, and its
                // content is disabled so the playlist cannot be edited underneath the open clip.
                hwndSource.AddHook(this.WndProc);
                // Stops user from being able to click any item after retrim window open
                if (parentWindow.Content is FrameworkElement window)
                {
                    window.IsEnabled = false;
                }
            }

            _exportRetrimWindow.Show();
        }

    }

    /// <summary>
    /// A WinProc for the parent window to ignore system commands while the retrim window is open.
    /// </summary>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        const int WM_SYSCOMMAND = 0x0112;

        // Only WM_SYSCOMMAND is marked handled; all other messages reach the parent window as
        // usual.
        if (msg == WM_SYSCOMMAND)
        {
            handled = true;
        }

        return IntPtr.Zero;
    }

    /// <summary>
    /// If there is a retrim clip selected, find and return it's next sibling.  When performing a
    /// retrim on clip in a Playlist, this method will provide a next clip to the UI to make
    /// retrimming multiple clips easier.
    /// </summary>
    public ExportClipModel GetNextRetrimClip()
    {
        if (RetrimClip == null || ExportPlaylist == null || ExportPlaylist.Clips == null)
        {
            return null;
        }
        // A RetrimClip that is no longer in the playlist, for example after a delete, has no
        // neighbour.
        var idx = ExportPlaylist.Clips.IndexOf(RetrimClip);
        if (idx < 0)
        {
            return null;
        }

        idx++;
        if (idx >= ExportPlaylist.Clips.Count)
        {
            return null;
        }

        return ExportPlaylist.Clips[idx];
    }

    /// <summary>
    /// If there is a retrim clip selected, find and return it's previous sibling.  When performing a
    /// retrim on clip in a Playlist, this method will provide a previous clip to the UI to make
    /// retrimming multiple clips easier.
    /// </summary>
    public ExportClipModel GetPreviousRetrimClip()
    {
        if (RetrimClip == null || ExportPlaylist == null || ExportPlaylist.Clips == null)
        {
            return null;
        }
        var idx = ExportPlaylist.Clips.IndexOf(RetrimClip);
        // Index 0 has no previous clip, and -1 means the clip is not in the playlist.
        if (idx <= 0)
        {
            return null;
        }

        idx--;
        return ExportPlaylist.Clips[idx];
    }

    public RetrimTabViewModel RetrimTabViewModel
    {
        get => _retrimTabViewModel;
        set
        {
            if (_retrimTabViewModel != value)
            {
                _retrimTabViewModel = value;
                NotifyPropertyChanged(nameof(RetrimTabViewModel));
            }
        }
    }

    #endregion Retrim window

    private void ConnectionReestablishedMessageReceived(ConnectionReestablishedMessage msg)
    {
        this.RefreshExportClipsSerData();
    }

    private void ExportClipsSerDataUpdatedMessageReceived(ExportClipsSerDataUpdatedMessage msg)
    {
        SetCanExportPlaylist().RunAsync();
    }

    public bool IsEnabled
    {
        get { return _isEnabled; }
        set
        {
            if (_isEnabled != value)
            {
                _isEnabled = value;
                // Enabling subscribes to connection and data-update messages and refreshes clip
                // data at once; disabling removes every registration for this instance.
                if (_isEnabled)
                {
                    Messenger.Default.Register<ConnectionReestablishedMessage>(this, ConnectionReestablishedMessageReceived);
                    Messenger.Default.Register<ExportClipsSerDataUpdatedMessage>(this, ExportClipsSerDataUpdatedMessageReceived);
                    RefreshExportClipsSerData();
                }
                else
                {
                    Messenger.Default.Unregister(this);
                }
                NotifyPropertyChanged(nameof(IsEnabled));
            }
        }
    }

    public void RefreshExportClipsSerData()
    {
        if (_exportPlaylist != null)
        {
            // ToList takes a snapshot because sending update messages can change the clip
            // collection during the loop.
            foreach (var clip in _exportPlaylist.Clips.ToList())
            {
                // Refresh the ExportClipSerData if the recording is not available
                if (clip.SerData is not { IsRecordingAvailable: true })
                {
                    clip.SendUpdateExportClipSerDataMessage();
                }
            }
        }
    }

    private ExportEstimateModel _exportEstimate;
    public ExportEstimateModel ExportEstimate
    {
        get => _exportEstimate;
        set
        {
            Set(ref _exportEstimate, value);
        }
    }
}
