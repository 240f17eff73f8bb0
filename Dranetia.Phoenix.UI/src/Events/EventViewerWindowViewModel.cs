/*
 * Feeds connected systems into a shared event viewer view model. At construction it converts the
 * connected sites and adds those that have an auth token. After that, a message aggregator batches
 * connection changes and applies them as grouped adds, updates and removals. Each conversion looks
 * up the matching ISerSystem by id to take its auth token and base URI. Cleanup unregisters the
 * aggregator and then cleans up the inner view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Functional.Option;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.EventViewer.Views;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Interfaces;
using System;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Events
{
	public class EventViewerWindowViewModel : CommonViewModelBase
	{
		#region Private Members

		private readonly ISecurityManager _securityManager;
		private readonly MessageAggregator<SystemConnectionChangedMessage> _connectionChangedMessageAggregator;

		#endregion

		#region Constructor

		public EventViewerWindowViewModel(EventViewerViewModel eventViewerViewModel, IMessenger messenger, ISecurityManager securityManager)
		{
			this._securityManager = securityManager;

			EventViewerViewModel = eventViewerViewModel;
			// Messages are collected over one-second windows and delivered together as one list to
			// SystemConnectionsChanged.
			this._connectionChangedMessageAggregator = new MessageAggregator<SystemConnectionChangedMessage>(messenger, TimeSpan.FromSeconds(1));
			this._connectionChangedMessageAggregator.Register(this, this.SystemConnectionsChanged);

			// Keyed by system ID; ToDictionary throws if two connected systems share an ID.
			var allSystems = this._securityManager.Repository.ConnectionStore.GetConnectedSystems()
				.ToDictionary(s => s.ID);

			// A site without a matching connected system gets no auth token and is dropped here.
			var systems = this._securityManager.Repository.ConnectionStore.GetConnectedSites()
				.Select(s => this.ToConnectedSystemModel(s, allSystems))
				.Where(s => s.AuthToken.HasValue())
				.ToList();

			if (systems.Any())
			{
				EventViewerViewModel.AddSystems(systems);
			}
		}

		#endregion

		#region Public Members

		public EventViewerViewModel EventViewerViewModel { get; }

		#endregion

		#region Override Methods

		public override void Cleanup()
		{
			// Unregistering first stops new batches, and the handler also checks IsCleanedUp so it
			// does nothing once cleanup has happened.
			this._connectionChangedMessageAggregator.Unregister(this);
			EventViewerViewModel.Cleanup();

			base.Cleanup();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Each message lands in at most one group, checked in the order connected, modified,
		/// disconnected, and a message with none of them set is ignored. The groups are applied in
		/// the order add, update, remove. Unlike at construction, added systems are not filtered by
		/// auth token.
		/// </summary>
		private Task SystemConnectionsChanged(IList<SystemConnectionChangedMessage> msgs)
		{
			if (IsCleanedUp)
			{
				return Task.CompletedTask;
			}

			var allSystems = this._securityManager.Repository.ConnectionStore.GetConnectedSystems()
				.ToDictionary(s => s.ID);

			//just handle group updates as processing it one at a time could cause unnecessary ui flicker
			var added = new List<ConnectedSystemModel>();
			var modified = new List<ConnectedSystemModel>();
			var removed = new List<ConnectedSystemModel>();
			foreach (var msg in msgs)
			{
				if (msg.ConnectedSystem != null)
				{
					added.Add(this.ToConnectedSystemModel(msg.ConnectedSystem, allSystems));
				}
				else if (msg.ModifiedSystem != null)
				{
					modified.Add(this.ToConnectedSystemModel(msg.ModifiedSystem, allSystems));
				}
				else if (msg.DisconnectedSystem != null)
				{
					removed.Add(this.ToConnectedSystemModel(msg.DisconnectedSystem, allSystems));
				}
			}

			if (added.Count > 0)
			{
				EventViewerViewModel.AddSystems(added);
			}

			if (modified.Count > 0)
			{
				EventViewerViewModel.UpdateSystems(modified);
			}

			if (removed.Count > 0)
			{
				EventViewerViewModel.RemoveSystems(removed);
			}

			return Task.CompletedTask;
		}

		private ConnectedSystemModel ToConnectedSystemModel(SystemModel system, IDictionary<string, ISerSystem> connectedSystems)
		{
			ISerSystem connectedSystem = null;
			// Without a match, both AuthToken and BaseURI stay null.
			if (connectedSystems.ContainsKey(system.SystemId))
			{
				connectedSystem = connectedSystems[system.SystemId];
			}

			var model = new ConnectedSystemModel()
			{
				Name = system.Name,
				Id = system.SystemId,
				Address = system.Address,
				AuthToken = connectedSystem?.SerAuthToken
			};

			if (connectedSystem != null)
			{
				model.BaseURI = $"{(connectedSystem.SerBaseSSL ? "https" : "http")}://{connectedSystem.SerBaseURI}:{connectedSystem.SerBasePort}";
			}

			return model;
		}
		#endregion
	}
}
