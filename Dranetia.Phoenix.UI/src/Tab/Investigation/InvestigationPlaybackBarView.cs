/*
 * Hosts the investigation tab's playback bar and connects it to its view model. On load it
 * requires the DataContext to be an InvestigationPlaybackBarViewModel, fits the timeline zoom to
 * the control's width and hands over the current playback manager. Later manager changes reach the
 * view model through the dependency property callback. Size and visibility events of the border
 * and its child re-run the PlaybackHelper layout routines, and the row count those return is kept
 * between calls.
 */
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Interaction logic for InvestigationPlaybackBarView.xaml
    /// </summary>
    public partial class InvestigationPlaybackBarView : UserControl
    {
        /// <summary>
        /// Width threshold handed to AdjustInvestigationControlBarRows with every new width.
        /// </summary>
        private const double MinimumWidthBeforeGridSplits = 550d;
        /// <summary>
        /// Row count returned by the last AdjustInvestigationControlBarRows call and fed into the
        /// next one. It starts at 1 and changes only when a size event reports a width change.
        /// </summary>
        private int _controlBarRowCount = 1;
        #region Constructors
        public InvestigationPlaybackBarView()
        {
            InitializeComponent();
        }
        #endregion
        #region Event Handlers
       
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext is read through the ViewModel cast, so a missing or differently
            // typed DataContext fails here on load instead of leaving the bar unconnected.
            if (ViewModel == null)
            {
                throw new ArgumentException("DataContext must be of type InvestigationPlaybackBarViewModel");
            }
            ViewModel.AdjustTimelineZoom(ActualWidth);
            // The manager is copied again here because PlaybackManagerPropertyChanged skips the
            // assignment while the view model is still null, for example when PlaybackManager is
            // bound before the DataContext arrives.
            ViewModel.SyncPlaybackManager = PlaybackManager;
        }
      
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes every MVVM Light messenger registration made for this control from the
            // default messenger.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }
        
        /// <summary>
        /// Returns null rather than throwing when the DataContext is of another type, so callers
        /// must check for null.
        /// </summary>
        private InvestigationPlaybackBarViewModel ViewModel
        {
            get
            { return this.DataContext as InvestigationPlaybackBarViewModel; }
        }
        /// <summary>
        /// If Border_SizeChanged isn't called then the magic from the following methods won't happen.
        /// </summary>
        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlaybackHelper.HandlePlaybackControlSizes(timeJumpBar, timeStamp, border, vcrBar, leftColumn, rightColumn);
            // The visibility handlers pass a null argument, so for them only the size handling
            // above runs and the row layout stays as it was.
            if (e != null && e.WidthChanged)
            {
                _controlBarRowCount = PlaybackHelper.AdjustInvestigationControlBarRows(vcrBar, timeJumpBar, timeStamp, leftColumnPanel, rightColumnPanel, parentGrid, secondRow, e.NewSize.Width, MinimumWidthBeforeGridSplits, _controlBarRowCount);
            }
        }

        private void BorderChild_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlaybackHelper.HandlePlaybackControlSizes(timeJumpBar, timeStamp, border, vcrBar, leftColumn, rightColumn);
            if (e != null && e.WidthChanged)
            {
                // Passes the border's width rather than the child's new size, so both handlers
                // feed the same measure into the row calculation.
                _controlBarRowCount = PlaybackHelper.AdjustInvestigationControlBarRows(vcrBar, timeJumpBar, timeStamp, leftColumnPanel, rightColumnPanel, parentGrid, secondRow, border.ActualWidth, MinimumWidthBeforeGridSplits, _controlBarRowCount);
            }
        }

        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Re-runs the size handling when visibility flips. The null argument skips the row
            // adjustment.
            Border_SizeChanged(this, null);
        }

        private void BorderChild_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BorderChild_SizeChanged(this, null);
        }
        #endregion
        

        #region Dependency Properties
        /// <summary>
        /// PlaybackManagerProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty PlaybackManagerProperty =
            DependencyProperty.Register("PlaybackManager", typeof(ISyncPlaybackManager), typeof(InvestigationPlaybackBarView),
            new FrameworkPropertyMetadata(null, PlaybackManagerPropertyChanged));

        /// <summary>
        /// Gets or sets the playback manager.
        /// </summary>
        /// <value>The playback manager.</value>
        public ISyncPlaybackManager PlaybackManager
        {
            get { return (ISyncPlaybackManager)GetValue(PlaybackManagerProperty); }
            set { SetValue(PlaybackManagerProperty, value); }
        }

        private static void PlaybackManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InvestigationPlaybackBarView playbackBarView = d as InvestigationPlaybackBarView;

            // When the view model is not yet set, nothing is assigned here, and UserControl_Loaded
            // copies the value later.
            if (playbackBarView != null && playbackBarView.ViewModel != null)
            {
                playbackBarView.ViewModel.SyncPlaybackManager = e.NewValue as ISyncPlaybackManager;
            }
        }


        /// <summary>
        /// RangeProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty RangeProperty =
            DependencyProperty.Register("Range", typeof(Common.Extensions.DateTimeRange?), typeof(InvestigationPlaybackBarView),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the DateTimeRange.
        /// </summary>
        /// <value>The DateTimeRange.</value>
        public Common.Extensions.DateTimeRange? Range
        {
            // Range has no change callback, so setting it only stores the value for bindings, and
            // nothing in this class reads it.
            get { return (Common.Extensions.DateTimeRange?)GetValue(RangeProperty); }
            set { SetValue(RangeProperty, value); }
        }
        
        #endregion
    }
}
