/*
 * A scrubber view model that only stores state: each value-backed setter raises a property-change
 * notification, but only when the new value differs from the old one. Clip queries and navigation
 * do nothing: GetClipExistsAtPosition returns false, the jump tasks come back already completed,
 * and the other jump, refresh and Dispose methods have empty bodies. Playback feedback is passed
 * on to a FeedbackHelper built with this instance and the preferences provider. The
 * auto-properties keep their values but raise no notification, so bindings do not see when they
 * change.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Playback.Managers;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineScrubberOldViewModel : SeObservableObject, IPlaybackScrubberViewModel
	{
		private DateTime _position;
		private bool _isDragging;
		private bool _isLive;
		private double _scopeInMinutes;
		private double _speed;
		private bool _alwaysShowKnobTooltip;
		private bool _stayExpanded;
		private bool _isThumbnailTooltipEnabled;
		private bool _ignoreMouse;
		private PlaybackCommandFeedback _visibleCommandFeedback;
		private readonly FeedbackHelper _feedbackHelper;

		public TimelineScrubberOldViewModel( IUserPreferencesProvider userPreferencesProvider )
		{
			this._feedbackHelper = new FeedbackHelper( this, userPreferencesProvider );
		}

		public DateTime Position
		{
			get { return this._position; }
			set
			{
				// Assigning the same DateTime again raises no notification, so bound views update
				// only on a real move.
				if ( this._position != value )
				{
					this._position = value;
					NotifyPropertyChanged();
				}
			}
		}

		public bool IsDragging
		{
			get { return this._isDragging; }
			set
			{
				if ( this._isDragging != value )
				{
					this._isDragging = value;
					NotifyPropertyChanged();
				}
			}
		}

		public bool IsLive
		{
			get { return this._isLive; }
			set
			{
				if ( this._isLive != value )
				{
					this._isLive = value;
					NotifyPropertyChanged();
				}
			}
		}

		public double ScopeInMinutes
		{
			get { return this._scopeInMinutes; }
			set
			{
				// Doubles are compared exactly, and NaN never equals itself, so assigning NaN
				// raises a notification every time, even when the field already holds NaN.
				if ( this._scopeInMinutes != value )
				{
					this._scopeInMinutes = value;
					NotifyPropertyChanged();
				}
			}
		}

		public double Speed
		{
			get { return this._speed; }
			set
			{
				if ( this._speed != value )
				{
					this._speed = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Returns false for every position and data source id, so callers never find a clip here.
		/// </summary>
		public bool GetClipExistsAtPosition( DateTime position, string dataSourceId = null )
		{
			return false;
		}

		public bool AlwaysShowKnobTooltip
		{
			get { return this._alwaysShowKnobTooltip; }
			set
			{
				if ( this._alwaysShowKnobTooltip != value )
				{
					this._alwaysShowKnobTooltip = value;
					NotifyPropertyChanged();
				}
			}
		}

		public bool StayExpanded
		{
			get { return this._stayExpanded; }
			set
			{
				if ( this._stayExpanded != value )
				{
					this._stayExpanded = value;
					NotifyPropertyChanged();
				}
			}
		}

		public bool IsThumbnailTooltipEnabled
		{
			get { return this._isThumbnailTooltipEnabled; }
			set
			{
				if ( this._isThumbnailTooltipEnabled != value )
				{
					this._isThumbnailTooltipEnabled = value;
					NotifyPropertyChanged();
				}
			}
		}

		public bool IgnoreMouse
		{
			get { return this._ignoreMouse; }
			set
			{
				if ( this._ignoreMouse != value )
				{
					this._ignoreMouse = value;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Unlike the properties above, this and the other auto-properties below raise no change
		/// notification when set.
		/// </summary>
		public bool IsScrubberContextMenuOpen { get; set; }

		public DateTime SeekToPosition { get; set; }
		/// <summary>
		/// Task.FromResult(0) returns an already-completed task, so awaiting it continues at once
		/// without moving anywhere.
		/// </summary>
		public Task JumpToNextClipAsync()
		{
			return Task.FromResult(0);
		}

		public Task JumpToPreviousClipAsync()
		{
			return Task.FromResult(0);
		}

		public void JumpToClipEndOrNextClip()
		{
		}

		public void JumpToClipStartOrPreviousClip()
		{
		}

		public void RefreshClips()
		{
		}

		public string DebugId { get; set; }
		public DateTime TimeOnMouseRightClickPosition { get; set; }

        /// <summary>
        /// Only forwards the feedback; this class holds no feedback logic of its own.
        /// </summary>
        public void CurrentFeedbackChanged( PlaybackCommandFeedback feedback )
        {
            this._feedbackHelper.CurrentFeedbackChanged( feedback );
        }

        public void Dispose()
		{
		}

		public PlaybackCommandFeedback VisibleCommandFeedback
		{
			get { return this._visibleCommandFeedback; }
			set
			{
				if ( this._visibleCommandFeedback != value )
				{
					this._visibleCommandFeedback = value;
					NotifyPropertyChanged();
				}
			}
		}

        public bool NeverShowKnobTooltip { get; set; }
    }
}
