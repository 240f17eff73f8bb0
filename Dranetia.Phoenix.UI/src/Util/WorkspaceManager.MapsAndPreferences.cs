/*
 * Serves map-centering requests, stores global preferences and per-map settings, and runs the
 * shared-display save timer for the workspace manager; it also defines a small holder for tab
 * playback state. A center-camera message first tries map cells that already show the resource,
 * selected cells first. Failing that, it loads the alphabetically first drawing that holds the
 * resource into one cell and centers there. Global preferences live in a data object keyed by a
 * constant client id, which is created on first save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.PluginHost;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Util.Messages;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Task = System.Threading.Tasks.Task;


namespace Dranetia.Phoenix.UI.Util
{
	public partial class WorkspaceManager : IWorkspaceManager
	{
		#region Methods

		#region Messaging

		/// <summary>
		/// This is an async void handler, so every failure is caught and logged below and never
		/// reaches the caller.
		/// </summary>
		private async void ReceiveCenterCameraOnMapMessage(CenterCameraOnMapMessage msg)
		{
			try
			{
				if (!msg.DataSourceId.HasValue())
				{
					return;
				}
				
				var mapCells = _globalWindowManager.GetCellViewModelsInActiveTabs<MapCellViewModel>();
				if (!mapCells.Any())
				{
					return;
				}

				var resourceId = msg.DataSourceId;

				//Attempt to center on the map if it is currently loaded by a cell
				// Prefer centering a map based on a selected cell
				foreach (var mapCell in mapCells.OrderByDescending(m => m.IsSelected))
				{
					// Ordering by a descending bool puts selected cells first; the first cell that
					// centers successfully ends the search.
					if (await mapCell.MapViewModel.TryCenterOnMarkerWithRelatedId(resourceId, true))
					{
						return;
					}
				}

				Log.Info($"No currently loaded maps in map cells found with resource {resourceId}");

				//Find the first map that contains the parent - doesn't matter if it is an alarm,camera, controller, etc
				var drawings =	await _securityManager.Repository.Drawings.GetDrawingsWithResource(resourceId, msg.SystemId);
				
				// Sorting by name makes the choice repeatable when several drawings contain the
				// resource.
				var drawingToLoad = drawings.OrderBy(m => m.Name).FirstOrDefault();

				if (drawingToLoad == null)
				{
					return;
				}

				// Prefer to find the selected cell
				var cell = mapCells.FirstOrDefault(mapCell => mapCell.IsSelected) ?? mapCells.First();
				// The selected cell is used if there is one, otherwise the first map cell; if the
				// drawing fails to load, nothing is centered.
				if (!await cell.MapViewModel.SelectAndLoadDrawing(drawingToLoad))
				{
					return;
				}

				//Center on the map that was just loaded
				if (!await cell.MapViewModel.TryCenterOnMarkerWithRelatedId(resourceId, true))
				{
					Log.Warn("Could not center on related resource with ID " + resourceId);
				}
			}
			catch (Exception e)
			{
				Log.Error("Exception while centering on map", e);
			}
		}
		#endregion Messaging

		#region Methods
		public async Task SaveGlobalPreferences(ISerPhxUserPreferences globalPreferences)
		{
			var sdo = await _securityManager.SerSystem.GetSerDataObjectsAsync(Constants.PhoenixGlobalPreferencesClientId.ToString(), false);
			// When the lookup returns an empty collection, an empty global entry is added and the
			// lookup is repeated so that the new item is picked up; a null result skips this step.
			if (sdo is not null && sdo.Items.Any() == false)
			{
				await sdo.AddDataObjectAsync(new(Constants.PhoenixGlobalPreferencesClientId.ToString(), "") { Global = true });
				sdo = await _securityManager.SerSystem.GetSerDataObjectsAsync(Constants.PhoenixGlobalPreferencesClientId.ToString(), false);
			}
			// If no item exists even then, nothing is saved and no saving message is sent.
			var csdo = sdo?.Items?.FirstOrDefault()?.GetClientDataObject();
			if (csdo != null)
			{
				csdo.UserPreferences = globalPreferences;
				await csdo.SaveAsync();
				_messenger.Send(new WorkspaceManagerSavingDataObjectMessage());
			}
		}

		public async Task<ISerPhxUserPreferences> GetGlobalPreferences()
		{
			var sdo = await _securityManager.SerSystem.GetSerDataObjectsAsync(Constants.PhoenixGlobalPreferencesClientId.ToString(), false);
			// Falls back to a new default preferences object when no stored entry or preferences
			// exist, so this method does not return null.
			var preferences = sdo?.Items?.FirstOrDefault()?.GetClientDataObject()?.UserPreferences ?? new SerPhxUserPreferences();
			return preferences;
		}

		public IList<QuickLaunchGroupType> EnabledQuickLaunchButtons
		{
			get { return _serClientDataObjectOriginal?.EnabledQuickLaunchButtons; }
			// Unlike the getter, the setter requires the original data object to be set.
			set { _serClientDataObjectOriginal.EnabledQuickLaunchButtons = value; }
		}

		public void EnableSharedDisplayTimer()
		{
			_saveSharedDisplayTimer.IsEnabled= true;
			_saveSharedDisplayTimer.Start();
		}

		public void DisableSharedDisplayTimer()
		{
			// Saves once before stopping, so the latest shared-display state is written when the
			// timer is turned off.
			SaveSharedDisplayWindow();
			_saveSharedDisplayTimer.Stop();
			_saveSharedDisplayTimer.IsEnabled= false;
		}

		public ISerTab CreateMonitorWallTab()
		{
			var newTab = CreateTab(LayoutType.FiveByFive);
			newTab.TabType= TabType.Alarm;
			return newTab;
		}

		public ISerMapSettings GetMapSettings(string id)
		{
			ISerMapSettings mapSettings;
            // TryGetValue leaves the variable null when the id has no stored settings, and that
            // null is returned.
            _serClientDataObject.MapSettings.TryGetValue(id, out mapSettings);
			return mapSettings;			
		}

		public ISerMapSettings GetDefaultMapSettings()
		{
			return _serClientDataObject.NewMapSettings();
		}

		public void SaveMapSettings(string mapId, ISerMapSettings mapSettings)
		{
			// Only adds settings; an existing entry for the same map id is kept unchanged.
			if (!_serClientDataObject.MapSettings.ContainsKey(mapId))
			{
				_serClientDataObject.MapSettings.Add(mapId, mapSettings);
			}
		}

		#endregion Methods

		#region Private Methods

		private void SaveSharedDisplayTimer_Tick(object sender, EventArgs e)
		{
			SaveSharedDisplayWindow();
		}

		#endregion Private Methods

		#endregion Methods
	}

	public class TabCellsPlaybackState
	{
		#region m-tors

		/// <summary>
		/// PlaybackState stays null in this form.
		/// </summary>
		public TabCellsPlaybackState(bool isInSync, ISerPlaybackState syncPlaybackState)
		{
			IsInSync = isInSync;
			SyncPlaybackState = syncPlaybackState;
		}

		/// <summary>
		/// IsInSync stays false and SyncPlaybackState stays null in this form.
		/// </summary>
		public TabCellsPlaybackState(ISerPlaybackState playbackState)
		{
			PlaybackState = playbackState;
		}

		public TabCellsPlaybackState(BookmarkModel bookmark)
			: this(bookmark.Time)
		{
		}

		public TabCellsPlaybackState(DateTime time)
		{
			double windowMinutes = 30d;
			// Builds a paused state with a window centered on the given time; for 12:00 the window
			// runs from 11:30 to 12:30 with a span of 60 minutes.
			PlaybackState = new SerPlaybackState(Dranetia.Phoenix.Common.Constants.VcrMode.Pause, 0d, time, time.AddMinutes(-windowMinutes), time.AddMinutes(windowMinutes), windowMinutes * 2d);
		}

		#endregion

		#region Properties

		public bool IsInSync { get; set; }

		public ISerPlaybackState SyncPlaybackState { get; set; }

		public ISerPlaybackState PlaybackState { get; set; }

		#endregion
	}
}
