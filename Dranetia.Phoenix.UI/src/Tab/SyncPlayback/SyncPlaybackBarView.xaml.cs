/*
 * Code-behind for the sync playback bar. On load it checks that DataContext is the bar's view
 * model. It keeps the timeline zoom and the control layout in step with the view's width.
 */
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.View;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    /// <summary>
    /// Interaction logic for SyncPlaybackBarView.xaml
    /// </summary>
    public partial class SyncPlaybackBarView : UserControl, ISeViewBase
    {
        public SyncPlaybackBarView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing or wrong DataContext fails loudly on load; otherwise the zoom fits the
            // initial ActualWidth.
            if (null == ViewModel)
            {
                throw new ArgumentException("DataContext must be of type SyncPlaybackBarViewModel");
            }

            ViewModel.AdjustTimelineZoom(ActualWidth);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops every Messenger registration for this view when it is unloaded.
            Messenger.Default.Unregister(this);
        }

        object ISeViewBase.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }

        private SyncPlaybackBarViewModel ViewModel
        {
            get
            {
                return DataContext as SyncPlaybackBarViewModel;
            }
        }

        #region Full-screen Overlay UI Components

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Layout sizing runs on every call, including the null-args call from
            // IsVisibleChanged.
            PlaybackHelper.HandlePlaybackControlSizes(timeJumpBar, rightMostPanel, border, vcrBar, leftColumn, rightColumn);

            // Null args come from the visibility handler, which has no new size, so the zoom is
            // left as it is.
            if (e != null && ViewModel != null)
            {
                ViewModel.AdjustTimelineZoom(e.NewSize.Width);
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControl_SizeChanged(this, null);
        }
        #endregion

    }
}
