using System;
using System.Windows;
using System.Windows.Media.Animation;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;

namespace Dranetia.Phoenix.UI.Cell.Playback
{
    /// <summary>
    /// Interaction logic for PlaybackFeedbackControl.xaml
    /// </summary>
    public partial class PlaybackFeedbackControl
    {
        #region Fields

        /// <summary>
        /// Tracks whether the fade is running. It decides between starting the fade and rewinding
        /// it, and whether a disabled overlay must be stopped.
        /// </summary>
        private bool _isStoryboardRunning;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PlaybackFeedbackControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// IsFeedbackOverlayEnabled property.  When this is false, no overlays will be displayed.
        /// </summary>
        public static readonly DependencyProperty IsFeedbackOverlayEnabledProperty =
            DependencyProperty.Register("IsFeedbackOverlayEnabled", typeof(bool), typeof(PlaybackFeedbackControl));

        /// <summary>
        /// Gets or sets the IsFeedbackOverlayEnabled property.  When this is false, no overlays will be displayed.
        /// </summary>
        public bool IsFeedbackOverlayEnabled
        {
            get { return (bool)GetValue(IsFeedbackOverlayEnabledProperty); }
            set { SetValue(IsFeedbackOverlayEnabledProperty, value); }
        }

        /// <summary>
        /// CommandFeedback property.  If this is not none, a feedback overlay will be displayed.
        /// </summary>
        public static readonly DependencyProperty CommandFeedbackProperty =
            DependencyProperty.Register("CommandFeedback", typeof(PlaybackCommandFeedback), typeof(PlaybackFeedbackControl),
                new FrameworkPropertyMetadata(PlaybackCommandFeedback.None,
                        FrameworkPropertyMetadataOptions.AffectsMeasure, CommandFeedbackPropertyChanged));

        /// <summary>
        /// Assumes the owner is always this control, because the property is registered only on
        /// this type.
        /// </summary>
        static void CommandFeedbackPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as PlaybackFeedbackControl;
            // ReSharper disable once PossibleNullReferenceException
            view.OnCommandFeedbackChanged();
        }

        /// <summary>
        /// Gets or sets the CommandFeedback property.  If this is not none, a feedback overlay will be displayed.
        /// </summary>
        public PlaybackCommandFeedback CommandFeedback
        {
            get { return (PlaybackCommandFeedback)GetValue(CommandFeedbackProperty); }
            set { SetValue(CommandFeedbackProperty, value); }
        }

        /// <summary>
        /// CommandFeedback acts as a one-shot trigger. It is consumed and reset to None in every
        /// path, so setting the same value again fires another change. The reset to None re-enters
        /// this method, which returns at the first check.
        /// </summary>
        void OnCommandFeedbackChanged()
        {
            if (CommandFeedback == PlaybackCommandFeedback.None)
            {
                return;
            }

            try
            {
                if (IsFeedbackOverlayEnabled)
                {
                    StartFeedback();
                }
                else if (_isStoryboardRunning)
                {
                    ((Storyboard)Resources["FadeStoryboard"]).Stop(this);

                    _isStoryboardRunning = false;
                    VisibleCommandFeedback = PlaybackCommandFeedback.None;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                CommandFeedback = PlaybackCommandFeedback.None;
            }
        }

        /// <summary>
        /// VisibleCommandFeedback dependency property.  This indicates the command feedback that should be
        /// visible to the user.  That is, when we display an overlay for 3-seconds, we don't want that
        /// overlay to change just because a new value for CommandFeedback says so.  While the overlay is
        /// active, VisibleCommandFeedback should not change, even when CommandFeedback changes.
        /// </summary>
        public static readonly DependencyProperty VisibleCommandFeedbackProperty =
            DependencyProperty.Register("VisibleCommandFeedback", typeof(PlaybackCommandFeedback), typeof(PlaybackFeedbackControl),
                new FrameworkPropertyMetadata(PlaybackCommandFeedback.None, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Gets or sets the VisibleCommandFeedback property.  This indicates the command feedback that should be
        /// visible to the user.  That is, when we display an overlay for 3-seconds, we don't want that
        /// overlay to change just because a new value for CommandFeedback says so.  While the overlay is
        /// active, VisibleCommandFeedback should not change, even when CommandFeedback changes.
        /// </summary>
        public PlaybackCommandFeedback VisibleCommandFeedback
        {
            get { return (PlaybackCommandFeedback)GetValue(VisibleCommandFeedbackProperty); }
            set { SetValue(VisibleCommandFeedbackProperty, value); }
        }
        #endregion

        #region Methods


        /// <summary>
        /// The shown feedback is copied into VisibleCommandFeedback, so later triggers do not alter
        /// the image while it is fading.
        /// </summary>
        void StartFeedback()
        {
            VisibleCommandFeedback = CommandFeedback;
            CommandFeedback = PlaybackCommandFeedback.None;

            var storyboard = Resources["FadeStoryboard"] as Storyboard;
            if (_isStoryboardRunning)
            {
                // from a raw UX perspective, resetting a currently running storyboard is just confusing.  It's better
                // to simply pause then rewind then resume.
                storyboard.Pause(this);
                storyboard.Seek(this, new TimeSpan(0), TimeSeekOrigin.BeginTime);
                storyboard.Resume(this);
            }
            else
            {
                _isStoryboardRunning = true;
                // The second argument makes the storyboard controllable, which Pause, Seek, Resume
                // and Stop on this same control require.
                storyboard.Begin(this, true);
            }
        }

        /// <summary>
        /// Called when the 3-second fade ends, or after a rewind when the restarted fade ends. It
        /// clears the shown icon.
        /// </summary>
        void FadeStoryboardCompleted(object sender, EventArgs e)
        {
            _isStoryboardRunning = false;
            VisibleCommandFeedback = PlaybackCommandFeedback.None;
        }

        #endregion
    }
}
