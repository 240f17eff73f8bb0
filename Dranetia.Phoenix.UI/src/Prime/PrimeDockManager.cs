/*
 * Tracks which window currently hosts the shared side panel view (PrimeView) and moves that view
 * between tab windows and a standalone window. Docking and undocking both first create the view if
 * none exists, detach it from the current host, shift host window positions where needed, then
 * record the new host and send ActiveWorkspaceIsDirtyMessage. The last dock side is kept in the
 * user preferences through LastPrimeDockPosition, and SwapPrimeSide redocks into the same window
 * on the opposite side. A logoff message clears the recorded host.
 */
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Prime
{
    public class PrimeDockManager:SeObservableObject, IPrimeDockManager
    {
        /// <summary>
        /// Inset from the screen working area's top and its left or right edge, used when undocking
        /// from a maximized host.
        /// </summary>
        private const double PRIME_UNDOCK_MAXIMIZED_OFFSET = 10;

        private ICanDockPrime _primeCurrentWindow;
        private readonly WindowManagerStateInfo _windowManagerStateInfo;
        private readonly IPrimeWindowComponent _primeWindowComponent;
        private readonly IWorkspaceManager _workspaceManager;

        public PrimeDockManager(WindowManagerStateInfo windowManagerStateInfo,
                                   IPrimeWindowComponent primeWindowComponent, IWorkspaceManager workspaceManager)
        {
            _windowManagerStateInfo = windowManagerStateInfo;
            _primeWindowComponent = primeWindowComponent;
            _workspaceManager = workspaceManager;

            // On logoff only the host is cleared; the dock side survives because it lives in the
            // user preferences.
            Messenger.Default.Register<UserLogoffMessage>(this, UserLogoffMessageReceived);
        }


        /// <summary>
        /// Moves PrimeView into dockCandidate, which must not be null since it is dereferenced. A
        /// position of None falls back in order to the candidate's own PrimeDockPosition, then the
        /// stored last side, then Right; e.g. candidate None and no preferences
        /// (LastPrimeDockPosition None) gives Right. doWindowRepositionLogic false skips the host
        /// shift below and is passed on to PlacePrime.
        /// </summary>
        public void DockPrimeInTabWindow(ICanDockPrime dockCandidate, 
            PrimeDockPosition position = PrimeDockPosition.None, bool doWindowRepositionLogic = true)
        {
            EnsurePrimeView();
            if (position == PrimeDockPosition.None)
            {
                position = dockCandidate.PrimeDockPosition;
                if (position == PrimeDockPosition.None)
                {
                    position = LastPrimeDockPosition;
                }

                if (position == PrimeDockPosition.None)
                {
                    position = PrimeDockPosition.Right; // use Right because originally when we created the dock scheme
                                         // there was only docking on the right for Prime!
                }
            }

            if (PrimeCurrentWindow != null)
            {
                // Redocking into the same window, as SwapPrimeSide does, skips RemovePrime.
                if (!ReferenceEquals(PrimeCurrentWindow, dockCandidate))
                {
                    PrimeCurrentWindow.RemovePrime(_windowManagerStateInfo.PrimeView);
                }

                if (doWindowRepositionLogic)
                {
                    var window = PrimeCurrentWindow as Window;
                    // Runs only for a non-maximized host that had the panel on the left and whose
                    // view has been measured; LastPrimeDockPosition still holds the previous side
                    // here. The host moves right by the view width minus 13, e.g. Left 100 and
                    // width 300 becomes 387.
                    if (window != null && window.WindowState != WindowState.Maximized && 
                        LastPrimeDockPosition == PrimeDockPosition.Left && _windowManagerStateInfo.PrimeView.ActualWidth > 0)
                    {
                        PrimeCurrentWindow.Left = PrimeCurrentWindow.Left + _windowManagerStateInfo.PrimeView.ActualWidth -13;
                    }
                }

                // Drops the reference that PrimeWindowViewModel's constructor registers whenever
                // the view leaves a previous host.
                PrimeWindowViewModel = null;
            }

            dockCandidate.HideDockIndicator();
            dockCandidate.PlacePrime(_windowManagerStateInfo.PrimeView, position, doWindowRepositionLogic);
            PrimeCurrentWindow = dockCandidate;

            if (_windowManagerStateInfo.PrimeViewModel != null)
            {
                _windowManagerStateInfo.PrimeViewModel.IsDockedInTabWindow = position;
            }
            dockCandidate.Activate();

            // Stored only after use above so the reposition check saw the previous side; the
            // setter ignores None and unchanged values.
            LastPrimeDockPosition = position;
            Messenger.Default.Send(new ActiveWorkspaceIsDirtyMessage());
        }

        //Call this to undock prime and have it appear on top for a standalone mode
        public PrimeWindow UndockPrimeToStandaloneWindow()
        {
            // Location and height stay null when there is no host, leaving placement to
            // NewPrimeWindow.
            EnsurePrimeView();
            Point? primeWindowLocation = null;
            double? newWindowHeight = null;

            if (PrimeCurrentWindow != null)
            {
                // A host that is not a TabWindow but is already a PrimeWindow is returned as is,
                // with no new window and no message sent.
                if (!IsPrimeDocked)
                {
                    var window = PrimeCurrentWindow as PrimeWindow;
                    if (window != null)
                    {
                        return window;
                    }
                }

                PrimeCurrentWindow.RemovePrime(_windowManagerStateInfo.PrimeView);


                //get the size and location of this docked box
                var theX = PrimeCurrentWindow as Window;
                // The new window takes the old host's height and sits 7 left of it when the last
                // side was Left, otherwise 2 past its right edge; e.g. a Right-side host at Left
                // 100, Width 800 gives X 902.
                if (theX != null)
                {
                    newWindowHeight = theX.Height;
                    if (LastPrimeDockPosition == PrimeDockPosition.Left)
                    {
                        primeWindowLocation = new Point(theX.Left - 7, theX.Top);
                    }
                    else
                    {
                        primeWindowLocation = new Point(theX.Left + theX.Width +2, theX.Top);
                    }

                    if (theX.WindowState == WindowState.Maximized) // if it's maximized - then set new Prime window at Prime dock position,
                        //make it full height and add a bit of blank space at the Prime dock position
                    {
                        var currScreen = theX.GetScreen();
                        // For a maximized host on a known screen with a measured view, the new
                        // window sits 10 inside the working area's top and side edges and is 20
                        // shorter than the working area; e.g. working area Right 1920 with view
                        // width 300 on the right side gives X 1610.
                        if (currScreen != null && _windowManagerStateInfo.PrimeView.ActualWidth > 0)
                        {
                            if (LastPrimeDockPosition == PrimeDockPosition.Left) // if it was docked on the left - 
                                                                                               // create a standalone Prime window on the left as well.
                            {
                                primeWindowLocation = new Point(currScreen.WorkingArea.Left + PRIME_UNDOCK_MAXIMIZED_OFFSET,
                                                                        currScreen.WorkingArea.Top + PRIME_UNDOCK_MAXIMIZED_OFFSET);
                            }
                            else
                            {
                                primeWindowLocation = new Point(
                                    currScreen.WorkingArea.Right - _windowManagerStateInfo.PrimeView.ActualWidth -
                                    PRIME_UNDOCK_MAXIMIZED_OFFSET,
                                    currScreen.WorkingArea.Top + PRIME_UNDOCK_MAXIMIZED_OFFSET);
                            }

                            newWindowHeight = currScreen.WorkingArea.Height - 20; //add more margins because the window is maximized,
                            //so we don't want the x/y the hang over the edge
                        }
                    }
                    else if(LastPrimeDockPosition == PrimeDockPosition.Left && _windowManagerStateInfo.PrimeView.ActualWidth > 0)
                    {
                        // theX and PrimeCurrentWindow are the same window: the host now starts at
                        // its old Left minus 7 plus the view width plus 2, e.g. 387 with width 300
                        // becomes 682.
                        PrimeCurrentWindow.Left = primeWindowLocation.Value.X + _windowManagerStateInfo.PrimeView.ActualWidth +2;
                    }
                }

                // This method does not record the returned PrimeWindow as the host, so IsPrimeHere
                // is false for every window afterwards.
                PrimeCurrentWindow = null;

            }

            var window1 = _primeWindowComponent.NewPrimeWindow(primeWindowLocation, newWindowHeight);
            _windowManagerStateInfo.PrimeViewModel.IsDockedInTabWindow =
                PrimeDockPosition.None; // prime is no longer docked

            _windowManagerStateInfo.PrimeViewModel.IsAboutToBeDocked = false;
            
            
            Messenger.Default.Send(new ActiveWorkspaceIsDirtyMessage());

            return window1;
        }

        /// <summary>
        /// The side panel is created the first time it is placed after a login (logoff drops it).
        /// </summary>
        private void EnsurePrimeView()
        {
            if (_windowManagerStateInfo.PrimeView == null)
            {
                _windowManagerStateInfo.PrimeView = new PrimeView();
            }
        }

        /// <summary>
        /// Identity comparison; a null window returns false even when no host is set.
        /// </summary>
        public bool IsPrimeHere(ICanDockPrime window)
        {
            if (window == null)
            {
                return false;
            }
            return ReferenceEquals(PrimeCurrentWindow, window);
        }

        public ICanDockPrime PrimeCurrentWindow
        {
            get { return _primeCurrentWindow; }
            set { _primeCurrentWindow = value; }
        }

        /// <summary>
        /// Docked means hosted by a TabWindow; a PrimeWindow host or no host counts as not docked.
        /// </summary>
        public bool IsPrimeDocked => PrimeCurrentWindow is TabWindow;

        private void UserLogoffMessageReceived(UserLogoffMessage obj)
        {
            PrimeCurrentWindow = null;
        }

        /// <summary>
        /// Missing preferences count as enabled.
        /// </summary>
        public bool IsDragAndDockEnabled => _workspaceManager.UserPreferences == null ||
                                            _workspaceManager.UserPreferences.IsMissionControlDockable;

        public PrimeWindowViewModel PrimeWindowViewModel { get; set; }

        /// <summary>
        /// Without preferences the getter reports None and the setter does nothing. None is never
        /// stored, so once a side is saved it can only change to another real side, and the change
        /// notification is raised only on an actual change.
        /// </summary>
        public PrimeDockPosition LastPrimeDockPosition
        {
            get
            {
                if (_workspaceManager.UserPreferences == null)
                {
                    return PrimeDockPosition.None;
                }
                return _workspaceManager.UserPreferences.PrimeDockPosition;
            }
            set
            {
                if (_workspaceManager.UserPreferences != null &&
                    _workspaceManager.UserPreferences.PrimeDockPosition != value &&
                    value != PrimeDockPosition.None)
                {
                    _workspaceManager.UserPreferences.PrimeDockPosition = value;
                    NotifyPropertyChanged("LastPrimeDockPosition");
                }
            }
        }

        /// <summary>
        /// Reports the window's own side only when it is the current host; any other or null window
        /// gives None.
        /// </summary>
        public PrimeDockPosition GetPrimeDockPosition(ICanDockPrime window)
        {
            if (window != null && IsPrimeHere(window))
            {
                return window.PrimeDockPosition;
            }

            return PrimeDockPosition.None;
        }

        /// <summary>
        /// Flips Left to Right and every other non-None side to Left, then redocks into the same
        /// window without repositioning; returns false when there is no host or its side is None.
        /// </summary>
        public bool SwapPrimeSide()
        {
            var curr = PrimeCurrentWindow;
            if (curr != null)
            {
                var currentSide = GetPrimeDockPosition(curr);
                if (currentSide != PrimeDockPosition.None)
                {
                    var newSide = currentSide == PrimeDockPosition.Left ? PrimeDockPosition.Right :
                        PrimeDockPosition.Left;
                    DockPrimeInTabWindow(PrimeCurrentWindow, newSide, false);
                    return true;
                }
            }

            return false;
        }

    }
}
