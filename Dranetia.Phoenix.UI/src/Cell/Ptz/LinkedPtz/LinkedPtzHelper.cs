/*
 * Tracks whether linked PTZ can be offered for a video cell and whether it is switched on, and
 * exposes both as observable properties and a toggle command. SetIsLinkedPtzAvailable asks the
 * linked PTZ manager about the cell's data source and loads the linked data sources in the
 * background. Turning the mode on or off needs approval from the cell view model, then updates the
 * indicator on the cell's immersive PTZ controller, and only after that stores the flag. Centring
 * requests go to the cell's mouse PTZ manager or, for linked cameras, through the manager to the
 * cell's PTZ controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Immersive;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz
{
    public class LinkedPtzHelper : SeObservableObject, ILinkedPtzOperations
    {
        #region Member Variables

        private readonly VideoCellViewModelBase _cellViewModel;
        private readonly ILinkedPtzManager _linkedPtzManager;

        private bool _isLinkedPtzAvailable;
        private bool _isLinkedPtzEnabled;
        private IList<DataSourceModel> _linkedDataSources;

        #endregion

        #region Constructors

        public LinkedPtzHelper(VideoCellViewModelBase cellViewModel, ILinkedPtzManager linkedPtzManager)
        {
            _cellViewModel = cellViewModel;
            _linkedPtzManager = linkedPtzManager;

            // The command's can-execute state and its body both check CanEnabledLinkedPtz, so the
            // body stays a no-op even if it is invoked directly while disabled.
            ToggleLinkedPtzCommand = new AsyncDelegateCommand(ExecuteToggleLinkedPtzCommand, CanExecuteToggleLinkedPtzCommand);
        }

        #endregion

        #region Properties

        public IAsyncCommand ToggleLinkedPtzCommand { get; set; }

        public bool IsLinkedPtzAvailable
        {
            get => _isLinkedPtzAvailable;
            private set => Set(ref _isLinkedPtzAvailable, value);
        }

        public bool IsLinkedPtzEnabled
        {
            get => _isLinkedPtzEnabled;
            private set => Set(ref _isLinkedPtzEnabled, value);
        }

        public IList<DataSourceModel> LinkedDataSources
        {
            get => _linkedDataSources;
            private set => Set(ref _linkedDataSources, value);
        }

        private bool CanExecuteToggleLinkedPtzCommand() => CanEnabledLinkedPtz;

        /// <summary>
        /// Flips the enabled flag when linked PTZ is available and requests off otherwise;
        /// SetIsLinkedPtzEnabled then does nothing if the flag already has that value.
        /// </summary>
        private async Task ExecuteToggleLinkedPtzCommand()
        {
            if (!CanEnabledLinkedPtz)
            {
                return;
            }

            var newIsLinkedPtzEnabled = false;
            if (IsLinkedPtzAvailable)
            {
                newIsLinkedPtzEnabled = !IsLinkedPtzEnabled;
            }

            await SetIsLinkedPtzEnabled(newIsLinkedPtzEnabled);
        }

        /// <summary>
        /// This is null whenever the cell's PTZ controller is not an ImmersivePtzController, and
        /// that alone keeps CanEnabledLinkedPtz false.
        /// </summary>
        public ImmersivePtzController ImmersivePtzController => _cellViewModel.CellPtzHelper.PtzController as ImmersivePtzController;

        public bool CanEnabledLinkedPtz
        {
            get
            {
                // Linked PTZ is blocked while the cell's pixel search is enabled.
                return !_cellViewModel.PixelSearchViewModel.IsEnabled &&
                       IsLinkedPtzAvailable &&
                       ImmersivePtzController != null;
            }
        }

        // Exists because this.IsLinkedPtzEnabled && CanEnabledLinkedPtz is the actual state of LinkedPtz mode
        public bool IsInLinkedPtzMode => IsLinkedPtzEnabled && CanEnabledLinkedPtz;

        /// <summary>
        /// Does nothing unless the value changes or force is set. If the cell view model rejects
        /// the matching user playback action, the flag and the indicator both stay as they were.
        /// When there is no immersive controller, the flag is still stored and only the indicator
        /// step is skipped.
        /// </summary>
        public async Task SetIsLinkedPtzEnabled(bool newIsLinkedPtzEnabled, bool force = false)
        {
            if (IsLinkedPtzEnabled != newIsLinkedPtzEnabled || force)
            {
                UserPlaybackAction action = newIsLinkedPtzEnabled ? UserPlaybackAction.TurnLinkedPtzOn : UserPlaybackAction.TurnLinkedPtzOff;
                if (!_cellViewModel.OnPerformingUserPlaybackAction(action))
                {
                    return;
                }

                ImmersivePtzController immersivePtzController = ImmersivePtzController;

                if (immersivePtzController != null)
                {
                    await immersivePtzController.SetShowLinkedPtzIndicator(newIsLinkedPtzEnabled, UXGHelper.Colors.Mode1AColor);
                }

                IsLinkedPtzEnabled = newIsLinkedPtzEnabled;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Availability needs a data source whose selected storage is not Sitestore, plus a yes
        /// from the manager; in every other case it is false.
        /// </summary>
        public void SetIsLinkedPtzAvailable()
        {
            bool isLinkedPtzAvailable = false;
            var previousIsLinkedPlaybackAvailable = IsLinkedPtzAvailable;

            if (_cellViewModel.DataSource != null)
            {
                if (_cellViewModel.SelectedDataStorageSource != StorageSource.Sitestore)
                {
                    isLinkedPtzAvailable = _linkedPtzManager.IsLinkedPtzAvailable(new UI.Prime.SourceList.IxmeriaDataSourceModel(_cellViewModel.DataSource));
                }
            }

            IsLinkedPtzAvailable = isLinkedPtzAvailable;

            if (IsLinkedPtzAvailable)
            {
                // Linked sources are fetched only when availability goes from false to true, so
                // repeated calls while already available do not reload them.
                if (!previousIsLinkedPlaybackAvailable)
                {
                    // The fetch is started without being awaited, so LinkedDataSources may still
                    // hold its old value when this method returns.
                    this.PopulateLinkedDataSources().RunAsync();
                }
            }
            else
            {
                // Clearing the list here means no stale linked sources remain once availability is
                // lost.
                LinkedDataSources = null;
            }
        }

        #endregion

        private async Task PopulateLinkedDataSources()
        {
            LinkedDataSources = await _linkedPtzManager.GetLinkedDataSources(new UI.Prime.SourceList.IxmeriaDataSourceModel(_cellViewModel.DataSource));
        }

        public void CenterOnPoint(Point pointInPixels, CenterOnPointMode mode)
        {
            _cellViewModel.MousePtzManager.CenterOnPoint(pointInPixels, mode);
        }

        public void CenterLinkedCamerasOnPoint(double x, double y, double z)
        {
            // Only x and y are forwarded. If the cell or its PTZ helper is missing, null is
            // passed, and the manager sends nothing for a null controller.
            _linkedPtzManager.SendLinkedPtzPoint(_cellViewModel?.CellPtzHelper?.SerPtzController, x, y);
        }

        /// <summary>
        /// Forcing the change re-sends the indicator and the playback action even if the flag is
        /// already true. Nothing happens when the saved cell was not in linked mode or linked PTZ
        /// cannot currently be enabled.
        /// </summary>
        internal async Task RestoreState(ISerCell cellInfo)
        {
            if (CanEnabledLinkedPtz && cellInfo.IsInLinkedPtzMode)
            {
                await SetIsLinkedPtzEnabled(true, true);
            }
        }
    }
}
