/*
 * Runs a folder slideshow inside a plug-in host. The host creates this model, asks it for its
 * control, and can later save or restore its state as a string. When the control loads, a
 * BackgroundWorker reads the settings. Then, on the UI dispatcher, it builds the placeholder
 * entry, scans the picture folder into _mugs, and starts a DispatcherTimer. Each tick advances a
 * slide and, once more than REFRESH_INTERVAL seconds have passed, appends newly found files. A
 * slide change stops the timer, builds a MugshotUserControl for the next readable file (dropping
 * unreadable ones from the list), may run FadeOut/FadeIn storyboards, and restarts the timer while
 * IsPlaying is true. Calls to the host go through wrappers that log and skip when an interface is
 * missing.
 */
using Dranetia.Phoenix.PluginHostInterfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Diagnostics;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using PluginLogger;
using System.Windows.Threading;

namespace MugshotPlugin
{
    /// <summary>
    /// Implements INotifyPropertyChanged so the XAML bound through DataContext, which is set in
    /// PluginCreateControl, sees changes to Loading, SlidesActive, IsPlaying, the hold flags and
    /// the display toggles.
    /// </summary>
    class PluginModel : INotifyPropertyChanged
    {
        #region Variables

        /// <summary>
        /// Every TraceEvent call in this class writes here with a timestamp and also appends the
        /// message to LogEntries.
        /// </summary>
        private PluginLog _pluginLog = new PluginLog("TraceMugshotPlugin");

        #endregion Variables
        // Create field to save the host interface passed in
        IHost _host = null;
        /// <summary>
        /// Stays null when the host is null or does not provide IOCCHost1, including after the
        /// constructor's early return. Each Host1 wrapper checks for this before calling.
        /// </summary>
        IOCCHost1 _IXMERIAHost1 = null;

        // Create the user control to return to the host
        public MainUserControl MainUserControl { get; set; }

        /// <summary>
        /// Holds the most recent loading worker; MainUserControl_Loaded replaces it each time the
        /// control loads.
        /// </summary>
        BackgroundWorker _worker = null;
        /// <summary>
        /// Minimum number of seconds between folder rescans, measured from anchorTime. The check
        /// only runs on a timer tick, so with a 2-second hold the rescan happens on the first tick
        /// after more than 10 seconds have passed, not at exactly 10.
        /// </summary>
        private static int REFRESH_INTERVAL = 10;
        /// <summary>
        /// Created in worker_LoadInBackground. ShowNextSlide, ShowPrevSlide, Pause and ResetTimer
        /// use it without a null check, so they depend on loading having run first.
        /// </summary>
        private DispatcherTimer _dispatcherTimer = null;
        /// <summary>
        /// Slides in display order. Navigation removes entries whose image fails to load, and
        /// RefreshPictures appends new files to the same list.
        /// </summary>
        private List<Mugshot> _mugs = null;
        /// <summary>
        /// The entry on screen. NextMug and PrevMug step from it by reference, and it may be
        /// _noMug, which is never in _mugs.
        /// </summary>
        private Mugshot _currentMug = null;
        /// <summary>
        /// Placeholder entry that points at ImageNotAvailable.jpg beside the assembly. It is shown
        /// when _mugs runs empty.
        /// </summary>
        private Mugshot _noMug = null;
        /// <summary>
        /// Backing flags for the five hold-time options. LoadSettings sets exactly one of them to
        /// true, chosen from HoldSeconds.
        /// </summary>
        private bool _hold2Seconds = false;
        //had to change this default to get it to work with EDS
        private bool _hold10Seconds = true;
        private bool _hold30Seconds = false;
        private bool _hold60Seconds = false;
        private bool _hold120Seconds = false;
        /// <summary>
        /// Starts out opposite to _isPaused; the IsPlaying setter keeps the two inverse whenever it
        /// changes.
        /// </summary>
        private bool _isPlaying = false;
        private bool _isPaused = true;
        /// <summary>
        /// Set at the end of the dispatcher part of loading. Plugin1SetPluginState uses it to
        /// choose between applying a state live and only storing it in _slideSettings.
        /// </summary>
        private bool _loadingComplete = false;
        /// <summary>
        /// The control being switched to. It is kept in a field because FinishSwitchingSlides may
        /// run later, from a storyboard's Completed event, after ShowNextSlide has returned.
        /// </summary>
        private MugshotUserControl _mugControl = null;
        /// <summary>
        /// The skip flag passed to ShowNextSlide, stored here for the same deferred
        /// FinishSwitchingSlides call.
        /// </summary>
        private bool _skipTransitions = false;
        /// <summary>
        /// The loading indicator starts visible and the slides start collapsed;
        /// worker_LoadInBackground swaps the two.
        /// </summary>
        private Visibility _loading = Visibility.Visible;
        private Visibility _slidesActive = Visibility.Collapsed;
        /// <summary>
        /// Holds the hold time, folder, display toggles and state serialization. The ShowDateTime,
        /// ShowTitle and UseTransitions properties read and write it directly.
        /// </summary>
        private SlideSettings _slideSettings = new SlideSettings();
        /// <summary>
        /// LoadPictures and RefreshPictures compare these against lower-cased file extensions.
        /// </summary>
        private static string[] _extensions = new string[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif" };
        public ObservableCollection<string> LogEntries { get; set; }
        /// <summary>
        /// The lock handed to EnableCollectionSynchronization for LogEntries.
        /// </summary>
        public object LockObject = new object();

        /// <summary>
        /// Time of the last folder rescan. It starts at construction, so loading time counts toward
        /// the first rescan.
        /// </summary>
        DateTime anchorTime = DateTime.Now;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host">Host this server is running inside of</param>
        public PluginModel(IHost host)
        {
            // Collections which are constructed on one thread are not available on another.
            // The solution is to call EnableCollectionSynchronizatoin on the object before updating it on a separate thread.
            LogEntries = new ObservableCollection<string>();
            BindingOperations.EnableCollectionSynchronization(LogEntries, LockObject);


            // Add your initialization code here
            TraceEvent(TraceEventType.Information, 0, "PluginModel() - Constructor");

            // Save the host interface and get the interface this plug-in requires from the host
            _host = host;
            // A null host is the stand-alone case: only a trace line is written, and both host
            // fields stay null.
            if (null != _host)
            {
                _IXMERIAHost1 = _host.GetService<IOCCHost1>();
                TraceEvent(TraceEventType.Information, 0, "PluginModel() -> IHost.GetService<IOCCHost1>()");
                
                // Without IOCCHost1 the fatal error is reported and the constructor stops early,
                // leaving _IXMERIAHost1 null.
                if (null == _IXMERIAHost1)
                {
                    // _host is non-null at this point, so HostReportFatalError passes its check
                    // and forwards the message to the host.
                    HostReportFatalError("Unable to get required interfaces.", "IOCCHost1");
                    return;
                }
            }
            else
            {
                TraceEvent(TraceEventType.Information, 0, "PluginModel() -> Host interface is null.  We must be running as a stand alone app.");
            }
            
        }

        /// <summary>
        /// Bound visibility of the loading indicator. Like the other setters here, it raises
        /// PropertyChanged only when the value actually changes.
        /// </summary>
        public Visibility Loading
        {
            get
            {
                return _loading;
            }
            set
            {
                if (_loading == value)
                {
                    return;
                }
                _loading = value;
                NotifyPropertyChanged("Loading");
            }
        }

        /// <summary>
        /// Bound visibility of the slide area. It becomes Visible once loading has finished.
        /// </summary>
        public Visibility SlidesActive
        {
            get
            {
                return _slidesActive;
            }
            set
            {
                if (_slidesActive == value)
                {
                    return;
                }
                _slidesActive = value;
                NotifyPropertyChanged("SlidesActive");
            }
        }

        /// <summary>
        /// Every log line in this class goes through here, so the trace output and LogEntries hold
        /// the same messages.
        /// </summary>
        public void TraceEvent(TraceEventType traceEventType, int id, string message)
        {
            _pluginLog.TraceEvent(traceEventType, id, message);
            LogEntries.Add(message);
        }

        /// <summary>
        /// Marshals onto the application's dispatcher so a message box can be shown from any
        /// thread. Invoke blocks the caller until the modal box closes.
        /// </summary>
        private void ShowMessage(string message)
        {
            Application.Current.Dispatcher.Invoke((System.Action)delegate ()
            {
                MessageBox.Show(message);
            });
        }

        // This routine logs the fact that the host interface is not supported
        bool CheckHostInterface(bool hostIsNull, string traceTxt)
        {
            // The caller passes whether its interface is null, and the return value decides
            // whether the call goes ahead. Both paths leave a trace line, prefixed "FAIL" when the
            // call is skipped.
            if (hostIsNull)
            {
                TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "FAIL: Host interface not available: Attempting " + traceTxt);
                return false;
            }
            TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Plug-in calling " + traceTxt);
            return true;
        }

        /****************************************************/
        /*                NotifyPropertyChanged             */
        /*                                                  */
        /*       Needed for data binding support            */
        /*                                                  */
        /****************************************************/
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling member's name when no argument is given; the
        /// setters in this class pass the names explicitly.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /***********************************************/
        /*                Host Interfaces              */
        /*                                             */
        /* Call here to invoke methods on the host     */
        /***********************************************/

        public void HostReportFatalError(string userMessage, string fullExceptionText)
        {
            // Writes a Critical trace with both texts before forwarding them to the host.
            if (CheckHostInterface(null == _host, "HostReportFatalError()"))
            {
                TraceEvent(System.Diagnostics.TraceEventType.Critical, 0, "UserMessage: " + userMessage + "\nFull Exception Text: " + fullExceptionText);
                _host.ReportFatalError(userMessage, fullExceptionText);
            }
        }

        /// <summary>
        /// This wrapper and the two full-screen wrappers after it forward to IHost. When running
        /// stand-alone they do nothing beyond a trace line.
        /// </summary>
        public void HostRequestClose()
        {
            if (CheckHostInterface(null == _host, "HostRequestClose()"))
            {
                _host.RequestClose();
            }
        }

        public void HostRequestFullScreen()
        {
            if (CheckHostInterface(null == _host, "HostRequestFullScreen()"))
            {
                _host.RequestFullScreen();
            }
        }

        public void HostReturnFromFullScreen()
        {
            if (CheckHostInterface(null == _host, "HostReturnFromFullScreen()"))
            {
                _host.ReturnFromFullScreen();
            }

        }

        #region Host1

        /// <summary>
        /// The Host1 wrappers do nothing apart from the trace when IOCCHost1 could not be obtained.
        /// </summary>
        public void Host1RegisterForThumbnailPreference(bool sendThumbnailPreference)
        {
            if (CheckHostInterface(null == _IXMERIAHost1, "Host1RegisterForThumbnailPreference()"))
            {
                _IXMERIAHost1.RegisterForThumbnailPreference(sendThumbnailPreference);
            }
        }

        public void Host1RegisterForOnScreenNotifications(bool sendOnScreenNotifications)
        {
            if (CheckHostInterface(null == _IXMERIAHost1, "Host1RegisterForOnScreenNotifications()"))
            {
                _IXMERIAHost1.RegisterForOnScreenNotifications(sendOnScreenNotifications);
            }
        }
        
        public void Host1InitiateStreams(List<string> cameraList)
        {
            if (CheckHostInterface(null == _IXMERIAHost1, "Host1InitiateStreams()"))
            {
                _IXMERIAHost1.InitiateStreams(cameraList);
            }
        }

        /// <summary>
        /// The credentials string is passed through unchanged. The trace line records only the
        /// method name, not the string.
        /// </summary>
        public void Host1StoreCredentials(string credentials)
        {
            if (CheckHostInterface(null == _IXMERIAHost1, "Host1StoreCredentials()"))
            {
                _IXMERIAHost1.StoreCredentials(credentials);
            }
        }

        #endregion Host1

        /***********************************************/
        /*                Plug-in Interfaces           */
        /*                                             */
        /* Host will call the following to invoke      */
        /* methods on the plug-in.                     */
        /***********************************************/

        #region IPluginGrid

        /****************************************/
        /*                PluginCreateControl   */
        /*                                      */
        /*  Called on startup.                  */
        /*  It creates an instance of the       */
        /*  main user controller and            */
        /*  returns it to the host.             */
        /****************************************/
        public FrameworkElement PluginCreateControl()
        {
            // Creates the control once, so later calls return the same instance and Loaded is
            // subscribed only once.
            if (null == MainUserControl)
            {
                MainUserControl = new MainUserControl();
                this.MainUserControl.DataContext = this;  //bind to the PluginModel for the UserControl
                MainUserControl.Loaded += MainUserControl_Loaded;
            }
            return MainUserControl;
        }

        /// <summary>
        /// Loaded can fire again if the control is re-parented. Each firing starts another worker
        /// that reloads everything and replaces the timer.
        /// </summary>
        public void MainUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            TraceEvent(TraceEventType.Information, 0, "MainUserControl_Loaded() -> Start a BackgroundWorker() to complete loading.");
            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(worker_LoadInBackground);
            // RunWorkerAsync runs worker_LoadInBackground off the UI thread, so the control can
            // show the Loading state in the meantime.
            _worker.RunWorkerAsync();
        }

        private void worker_LoadInBackground(object sender, DoWorkEventArgs e)
        {
            // Settings load on the worker thread. Everything that touches controls, _mugs or the
            // timer is done inside the dispatcher Invoke below.
            LoadSettings();

            // Invoke is synchronous, so the worker finishes only after the first slide has been
            // requested.
            Application.Current.Dispatcher.Invoke((System.Action)delegate ()
            {
                // Must run before the first ShowNextSlide so that an empty folder can fall back to
                // the placeholder.
                LoadImageNotAvailableImage();
                _mugs = LoadPictures();

                TraceEvent(TraceEventType.Information, 0, "worker_LoadInBackground() -> Finished loading in the background.");
                Loading = Visibility.Hidden;
                SlidesActive = Visibility.Visible;

                //Start autoplay and loop through the slides. A timer from an earlier load is stopped.
                _dispatcherTimer?.Stop();
                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                // The interval comes straight from HoldSeconds; for example, 30 gives TimeSpan(0,
                // 0, 30).
                _dispatcherTimer.Interval = new TimeSpan(0, 0, _slideSettings.HoldSeconds);
                _dispatcherTimer.Start();
                IsPlaying = true;
                // Transitions are skipped when they are turned off. ShowNextSlide stops the timer,
                // and FinishSwitchingSlides restarts it because IsPlaying was set on the line
                // above.
                ShowNextSlide(!_slideSettings.UseTransitions);
                // Only from this point does Plugin1SetPluginState apply state directly to the
                // running slideshow.
                _loadingComplete = true;
            });

        }

        /// <summary>
        /// Restarting applies the new interval and counts a full hold from now. It also sets
        /// IsPlaying, which clears IsPaused.
        /// </summary>
        public void ResetTimer()
        {
            _dispatcherTimer.Stop();
            _dispatcherTimer.Interval = new TimeSpan(0, 0, _slideSettings.HoldSeconds);
            _dispatcherTimer.Start();
            IsPlaying = true;
        }

        /// <summary>
        /// Stores the hold time in _slideSettings so that later ResetTimer calls and the timer
        /// interval use it.
        /// </summary>
        private void AdjustTimer(int seconds)
        {
            _slideSettings.HoldSeconds = seconds;
            ResetTimer();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            DateTime currentTime = DateTime.Now;
            // For example, if 10.5 seconds have passed since the anchor, 10.5 > 10, so the folder
            // is rescanned and the anchor moves to now. At exactly 10 seconds no rescan happens.
            if ((currentTime - anchorTime).TotalSeconds > REFRESH_INTERVAL)
            {
                anchorTime = currentTime;
                // Appends to _mugs in place, so existing entries and the current position are
                // kept.
                RefreshPictures(_mugs);
            }

            // Advancing after any rescan means a newly appended file is reached once the slideshow
            // wraps to the end of the list.
            ShowNextSlide(!_slideSettings.UseTransitions);
        }

        #endregion IPluginGrid

        #region IPlugin

        /***********************************************/
        /*                PluginShutdown               */
        /*                                             */
        /* Called when IHost requests shutdown         */
        /***********************************************/
        public void PluginShutdown()
        {
            // Add shutdown code here
            TraceEvent(TraceEventType.Information, 0, "PluginShutdown()");
            // Shutdown is passed on to the host as a close request.
            HostRequestClose();
        }

        public string Plugin1GetPluginState()
        {
            return _slideSettings.GetPluginState();  //dont call serializing here becuase the plugin may not be fully loaded.
        }

        public void Plugin1SetPluginState(string state)
        {
            // A null result means no state could be read from the string, and nothing is changed.
            PluginState pState = _slideSettings.DeserializePluginState(state);
            if (pState != null)
            {
                // After loading, the state is applied at once on the UI thread. Before loading, it
                // is only written into _slideSettings.
                if (_loadingComplete)
                {
                    Application.Current.Dispatcher.Invoke((System.Action)delegate
                    {
                        // Stops the timer so that no tick advances a slide while the list is being
                        // replaced.
                        Pause();
                        _slideSettings.UseConfigFile = false;
                        ShowDateTime = pState.ShowDateTime;
                        ShowTitle = pState.ShowTitle;
                        UseTransitions = pState.UseTransitions;

                        _slideSettings.PictureDirectory = pState.PictureDirectory;
                        // Replaces the list. _currentMug still refers to an entry of the old list,
                        // so NextMug finds no match and starts at the new list's first picture.
                        _mugs = LoadPictures();
                        // Resumes playback with the restored hold time.
                        AdvanceSlideAndAdjustTimer(pState.HoldSeconds);
                    });
                    
                }
                else
                {
                    // Arguments are positional, in the order ShowDateTime, ShowTitle, HoldSeconds,
                    // PictureDirectory, UseTransitions.
                    _slideSettings.ApplyPluginState(pState.ShowDateTime, pState.ShowTitle, pState.HoldSeconds, pState.PictureDirectory, pState.UseTransitions);
                }
            }
            
        }

        #endregion IPlugin
        /****************************************/
        /*             Local functions          */
        /*                                      */
        /*  Add local functions here            */
        /*                                      */
        /****************************************/

        public void ChangePicDirectory()
        {
            // Pausing stops the timer while the modal folder dialog is open.
            Pause();
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK) // Test result.
            {
                // Only OK changes the folder; cancelling keeps the current folder and list.
                _slideSettings.PictureDirectory = folderBrowserDialog.SelectedPath;
                _mugs = LoadPictures();
            }
            // Runs after either OK or cancel. It shows the next slide and restarts the timer with
            // the unchanged hold time, so playback resumes even if it was paused before.
            AdvanceSlideAndAdjustTimer(_slideSettings.HoldSeconds);
        }

        private void LoadSettings()
        {
            // Runs on the worker thread, so the PropertyChanged events at the end are raised from
            // that thread too.
            _slideSettings.LoadSettings();

            // All five flags are cleared first, so exactly one is true after the switch.
            _hold2Seconds = false;
            _hold10Seconds = false;
            _hold30Seconds = false;
            _hold60Seconds = false;
            _hold120Seconds = false;

            // Maps the hold time to a flag. A value that is not listed, for example 45, marks the
            // 10-second option, while HoldSeconds stays 45 and the timer still uses 45.
            switch (_slideSettings.HoldSeconds)
            {
                case (2):
                    {
                        _hold2Seconds = true;
                        break;
                    }
                case (10):
                    {
                        _hold10Seconds = true;
                        break;
                    }
                case (30):
                    {
                        _hold30Seconds = true;
                        break;
                    }
                case (60):
                    {
                        _hold60Seconds = true;
                        break;
                    }
                case (120):
                    {
                        _hold120Seconds = true;
                        break;
                    }
                default:
                    {
                        _hold10Seconds = true;
                        break;
                    }
            }
            // The flags are set on the fields, bypassing the setters that would call
            // AdvanceSlideAndAdjustTimer before the timer exists. That is why the bindings are
            // notified here by hand.
            NotifyPropertyChanged("Hold2Seconds");
            NotifyPropertyChanged("Hold10Seconds");
            NotifyPropertyChanged("Hold30Seconds");
            NotifyPropertyChanged("Hold60Seconds");
            NotifyPropertyChanged("Hold120Seconds");
        }

        /// <summary>
        /// Stops the timer for the switch. FinishSwitchingSlides restarts it, either directly or
        /// after the FadeOut storyboard completes.
        /// </summary>
        public void ShowNextSlide(bool skipTransitions)
        {
            _dispatcherTimer.Stop();
            _skipTransitions = skipTransitions;

            _mugControl = null;
            Mugshot nextMug = null;
            // Tries entries from the current one onward; each unreadable file is removed and the
            // next one tried. For example, with [A, B, C], current A and B unreadable: B is
            // removed, leaving [A, C], and NextMug(A) now gives C.
            while (_mugControl == null && _mugs.Count > 0)
            {
                nextMug = NextMug(_currentMug);
                _mugControl = CreateMugUserControl(nextMug);
                if (_mugControl == null)
                {
                    RemoveMug(nextMug);
                }
            }

            // With the list empty the placeholder is used. If it also fails to load, _mugControl
            // stays null, the screen is unchanged and the timer is not restarted.
            if (_mugControl == null)
            {
                _currentMug = _noMug;
                _mugControl = CreateMugUserControl(_currentMug);
            }
            else
            {
                _currentMug = nextMug;
            }

            if (_mugControl != null)
            {   

                // On the first slide there is nothing to fade out, so the switch happens at once.
                if (this.MainUserControl.slidePresenter.Content != null)
                {
                    var mugControl = this.MainUserControl.slidePresenter.Content as MugshotUserControl;
                    // FadeOut runs on the outgoing control, and its Completed handler then calls
                    // FinishSwitchingSlides.
                    if (this.UseTransitions && !skipTransitions)
                    {
                        Storyboard sb = mugControl.FindResource("FadeOut") as Storyboard;
                        if (sb != null)
                        {
                            sb.Completed += new EventHandler(sb_Completed);
                            mugControl.BeginStoryboard(sb);
                        }
                    }
                    else
                    {
                        FinishSwitchingSlides();
                    }
                }
                else
                {
                    FinishSwitchingSlides();
                }
            }
        }

        /// <summary>
        /// Fires when the outgoing control's FadeOut storyboard has finished.
        /// </summary>
        private void sb_Completed(object sender, EventArgs e)
        {
            FinishSwitchingSlides();
        }

        /// <summary>
        /// Reads _mugControl and _skipTransitions from the fields because it may run after
        /// ShowNextSlide has already returned.
        /// </summary>
        private void FinishSwitchingSlides()
        {
            if (UseTransitions && !_skipTransitions)
            {
                // FadeIn is started on the incoming control just before it is placed in the
                // presenter.
                Storyboard sb2 = _mugControl.FindResource("FadeIn") as Storyboard;
                if (sb2 != null)
                {
                    _mugControl.BeginStoryboard(sb2);
                }
            }
            this.MainUserControl.slidePresenter.Content = _mugControl;

            // While paused, the timer stays stopped, so manual navigation does not resume
            // playback.
            if (IsPlaying)
            {
                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Steps backward like ShowNextSlide, but replaces the content at once without storyboards.
        /// It uses a local control, so _mugControl is left unchanged.
        /// </summary>
        public void ShowPrevSlide()
        {
            _dispatcherTimer.Stop();

            MugshotUserControl mugControl = null;
            Mugshot prevMug = null;
            // Uses the same removal loop, stepping backward with wraparound. With [A, B, C] and
            // current A, PrevMug gives C.
            while (mugControl == null && _mugs.Count > 0)
            {
                prevMug = PrevMug(_currentMug);
                mugControl = CreateMugUserControl(prevMug);
                if (mugControl == null)
                {
                    RemoveMug(prevMug);
                }
            }

            if (mugControl == null)
            {
                _currentMug = _noMug;
                mugControl = CreateMugUserControl(_currentMug);
            }
            else
            {
                _currentMug = prevMug;
            }

            if (mugControl != null)
            {
                this.MainUserControl.slidePresenter.Content = mugControl;
            }

            if (IsPlaying)
            {
                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Any exception while building the image, including a null entry or a malformed path, is
        /// swallowed and gives null.
        /// </summary>
        private BitmapImage GetMugImage(Mugshot mugshot)
        {
            BitmapImage img = null;
            try
            {
                img = new BitmapImage(new Uri(mugshot.FileName));
            }
            catch (Exception)
            {
                //Do not handle this error.  The routine should return a null value which will cause the calling routine
                //to invoke an alternate error handling approach.
            }
            
            return img;
        }

        /// <summary>
        /// Returns null when the image could not be built. ShowNextSlide and ShowPrevSlide treat
        /// that as a reason to drop the entry.
        /// </summary>
        private MugshotUserControl CreateMugUserControl(Mugshot mugshot)
        {
            MugshotUserControl mug = null;
            BitmapImage img = GetMugImage(mugshot);
            if (img != null)
            {
                mug = new MugshotUserControl();
                mug.mugImage.Source = img;
                mug.description.Text = mugshot.Description;

                // The placeholder has no ImageTime, so its time text is left empty.
                if (mugshot.ImageTime != null)
                {
                    mug.imageTime.Text = mugshot.ImageTime.ToString();
                }
                else
                {
                    mug.imageTime.Text = "";
                }
            }

            return mug;
        }

        /// <summary>
        /// Finds the next entry by reference, with wraparound. A null current gives the first
        /// entry; so do the last entry and an entry not in the list, such as _noMug. With [A, B,
        /// C]: A gives B, and C gives A.
        /// </summary>
        private Mugshot NextMug(Mugshot currentMug)
        {
            if (_mugs.Count == 0)
            {
                return null;
            }

            if (currentMug == null)
            {
                return _mugs[0];
            }

            bool foundCurrent = false;
            foreach (var mug in _mugs)
            {
                if (foundCurrent)
                {
                    return mug;
                }

                if (mug == currentMug)
                {
                    foundCurrent = true;
                }
            }

            return _mugs[0];
        }

        /// <summary>
        /// Finds the previous entry, with wraparound. A null current or the first entry gives the
        /// last one. An entry not in the list walks to the end and also gives the last. With [A, B,
        /// C], C gives B.
        /// </summary>
        private Mugshot PrevMug(Mugshot currentMug)
        {
            if (_mugs.Count == 0)
            {
                return null;
            }

            if (currentMug == null)
            {
                return _mugs[_mugs.Count - 1];
            }

            Mugshot lastMug = _mugs[_mugs.Count - 1];
            foreach (var mug in _mugs)
            {
                if (mug != currentMug)
                {
                    lastMug = mug;
                }
                else
                {
                    return lastMug;
                }
            }

            return lastMug;
        }

        /// <summary>
        /// Removes the first entry equal by reference. A null or absent entry removes index 0
        /// instead. The return right after RemoveAt ends the foreach before it would read the
        /// changed list.
        /// </summary>
        private void RemoveMug(Mugshot currentMug)
        {
            if (_mugs.Count == 0)
            {
                return;
            }

            if (currentMug == null)
            {
                _mugs.RemoveAt(0);
                return;
            }

            int index = 0;
            foreach (var mug in _mugs)
            {
                if (mug == currentMug)
                {
                    _mugs.RemoveAt(index);
                    return;
                }
                index++;
            }
            
            _mugs.RemoveAt(0);
        }

        public Boolean HasMug()
        {
            return _mugs.Count > 0;
        }

        /// <summary>
        /// Only builds the entry; whether the file exists is found out when the placeholder is
        /// first shown.
        /// </summary>
        private void LoadImageNotAvailableImage()
        {
            //The 'Unknown' image should always be available in the output directory along with all of the other plug-in files.
            try
            {
                // Location of the executing assembly, so the image is looked up beside the
                // plug-in's own file.
                var location = Assembly.GetExecutingAssembly().Location;
                var locationDir = Path.GetDirectoryName(location);

                _noMug = new Mugshot();
                _noMug.Description = "";
                _noMug.ImageTime = null;
                _noMug.FileName = locationDir + "/ImageNotAvailable.jpg";
            }
            catch (Exception)
            {
                //Don't handle this exception.  Instead, take no action and allow a function which is 
                //dependent on this image (if any exist) to fail and take an alternate action.
            }
        }

        private List<Mugshot> LoadPictures()
        {
            //Parse all the picture files in the directory.
            List<Mugshot> pictureList = new List<Mugshot>();
            Mugshot mugshot = null;

            DirectoryInfo d = new DirectoryInfo(_slideSettings.PictureDirectory);
            // Extensions are lower-cased so ".JPG" also matches the list. An unreadable or missing
            // directory gives an empty list, so the placeholder image shows.
            FileInfo[] Files;
            try
            {
                // EnumerateFiles is lazy; ToArray runs inside the try, so errors raised during the
                // walk are caught as well.
                Files = d.EnumerateFiles().Where(f => _extensions.Contains(f.Extension.ToLower())).ToArray();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                TraceEvent(TraceEventType.Warning, 0, "LoadPictures() -> Cannot read the picture folder: " + ex.Message);
                return pictureList;
            }

            foreach (FileInfo file in Files)
            {
                // Matches on part of the name, so any file whose name contains this text is
                // skipped, for example "old_ImageNotAvailable.jpg".
                if (file.Name.Contains("ImageNotAvailable.jpg"))
                {
                    continue;
                }

                mugshot = new Mugshot();
                // The title comes from the file name without its extension; for example, "photo
                // 12.png" gives "photo 12".
                mugshot.Description = Path.GetFileNameWithoutExtension(file.Name);
                // The file's creation time is what the slide shows as its time.
                mugshot.ImageTime = file.CreationTime;
                mugshot.FileName = file.FullName;
                pictureList.Add(mugshot);
            }

            return pictureList;
        }

        /// <summary>
        /// New files are only appended, so their order follows discovery rather than the folder.
        /// Deleted files stay in the list until they fail to load. Unlike LoadPictures, this does
        /// not skip ImageNotAvailable.jpg. An unreadable or missing directory leaves the list as it is.
        /// </summary>
        private void RefreshPictures(List<Mugshot> currentList)
        {
            DirectoryInfo d = new DirectoryInfo(_slideSettings.PictureDirectory);
            FileInfo[] Files;
            try
            {
                Files = d.EnumerateFiles().Where(f => _extensions.Contains(f.Extension.ToLower())).ToArray();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                TraceEvent(TraceEventType.Warning, 0, "RefreshPictures() -> Cannot read the picture folder: " + ex.Message);
                return;
            }

            foreach (FileInfo file in Files)
            {
                // Entries are matched by full path. Each file found costs a linear search of the
                // current list.
                Mugshot currentPic = currentList.Find(p => p.FileName == file.FullName);
                if (currentPic == null)
                {
                    Mugshot newPic = new Mugshot();
                    newPic.Description = Path.GetFileNameWithoutExtension(file.Name);
                    newPic.ImageTime = file.CreationTime;
                    newPic.FileName = file.FullName;
                    currentList.Add(newPic);
                }
            }
        }

        //Binding Properties
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                if (_isPlaying == value)
                {
                    return;
                }
                _isPlaying = value;
                // Keeps IsPaused as the inverse of IsPlaying whenever IsPlaying changes.
                IsPaused = !_isPlaying;
                NotifyPropertyChanged("IsPlaying");
            }
        }

        public bool IsPaused
        {
            get
            {
                return _isPaused;
            }
            set
            {
                if (_isPaused == value)
                {
                    return;
                }
                _isPaused = value;
                NotifyPropertyChanged("IsPaused");
            }
        }

        /// <summary>
        /// IsPlaying is set before advancing so that FinishSwitchingSlides restarts the timer.
        /// </summary>
        public void Play()
        {
            IsPlaying = true;
            ShowNextSlide(!_slideSettings.UseTransitions);
        }

        public void Pause()
        {
            // Stops the timer before clearing the flag. A FadeOut already running still completes
            // the switch but does not restart the timer.
            _dispatcherTimer.Stop();
            IsPlaying = false;
        }

        /// <summary>
        /// The value lives in _slideSettings rather than in a field of this class; the two
        /// properties after it work the same way.
        /// </summary>
        public Boolean ShowDateTime
        {
            get
            {
                return _slideSettings.ShowDateTime;
            }
            set
            {
                if (_slideSettings.ShowDateTime == value)
                {
                    return;
                }
                _slideSettings.ShowDateTime = value;
                NotifyPropertyChanged("ShowDateTime");
            }
        }

        public Boolean ShowTitle
        {
            get
            {
                return _slideSettings.ShowTitle;
            }
            set
            {
                if (_slideSettings.ShowTitle == value)
                {
                    return;
                }
                _slideSettings.ShowTitle = value;
                NotifyPropertyChanged("ShowTitle");
            }
        }

        public Boolean UseTransitions
        {
            get
            {
                return _slideSettings.UseTransitions;
            }
            set
            {
                if (_slideSettings.UseTransitions == value)
                {
                    return;
                }
                _slideSettings.UseTransitions = value;
                NotifyPropertyChanged("UseTransitions");
            }
        }

        /// <summary>
        /// ShowNextSlide runs first; AdjustTimer then stores the hold time and restarts the timer
        /// whatever the earlier pause state was.
        /// </summary>
        private void AdvanceSlideAndAdjustTimer(int holdSeconds)
        {
            ShowNextSlide(!_slideSettings.UseTransitions);
            AdjustTimer(holdSeconds);
        }

        /// <summary>
        /// Setting this to true advances a slide and applies a 2-second hold. The setter then sets
        /// each of the other four flags to false, and those setters run their own clearing in turn.
        /// </summary>
        public bool Hold2Seconds
        {
            get { return _hold2Seconds; }
            set
            {
                if (_hold2Seconds == value)
                {
                    return;
                }
                _hold2Seconds = value;
                if (value)
                {
                    // The number passed here is the hold time in seconds, which becomes the new
                    // timer interval.
                    AdvanceSlideAndAdjustTimer(2);
                }
                Hold10Seconds = false;
                Hold30Seconds = false;
                Hold60Seconds = false;
                Hold120Seconds = false;
                NotifyPropertyChanged("Hold2Seconds");
            }
        }

        public bool Hold10Seconds
        {
            get { return _hold10Seconds; }
            set
            {
                if (_hold10Seconds == value)
                {
                    return;
                }
                _hold10Seconds = value;
                if (value)
                {
                    // Applies a 10-second hold, then the other flags are cleared.
                    AdvanceSlideAndAdjustTimer(10);
                }
                Hold2Seconds = false;
                Hold30Seconds = false;
                Hold60Seconds = false;
                Hold120Seconds = false;
                NotifyPropertyChanged("Hold10Seconds");
            }
        }

        public bool Hold30Seconds
        {
            get { return _hold30Seconds; }
            set
            {
                if (_hold30Seconds == value)
                {
                    return;
                }
                _hold30Seconds = value;
                if (value)
                {
                    // Applies a 30-second hold, then the other flags are cleared.
                    AdvanceSlideAndAdjustTimer(30);
                }
                Hold2Seconds = false;
                Hold10Seconds = false;
                Hold60Seconds = false;
                Hold120Seconds = false;
                NotifyPropertyChanged("Hold30Seconds");
            }
        }

        public bool Hold60Seconds
        {
            get { return _hold60Seconds; }
            set
            {
                if (_hold60Seconds == value)
                {
                    return;
                }
                _hold60Seconds = value;
                if (value)
                {
                    // Applies a 60-second hold, then the other flags are cleared.
                    AdvanceSlideAndAdjustTimer(60);
                }
                Hold2Seconds = false;
                Hold10Seconds = false;
                Hold30Seconds = false;
                Hold120Seconds = false;
                NotifyPropertyChanged("Hold60Seconds");
            }
        }

        public bool Hold120Seconds
        {
            get { return _hold120Seconds; }
            set
            {
                if (_hold120Seconds == value)
                {
                    return;
                }
                _hold120Seconds = value;
                if (value)
                {
                    // Applies a 120-second hold, then the other flags are cleared.
                    AdvanceSlideAndAdjustTimer(120);
                }
                Hold2Seconds = false;
                Hold10Seconds = false;
                Hold30Seconds = false;
                Hold60Seconds = false;
                NotifyPropertyChanged("Hold120Seconds");
            }
        }
    }
}
