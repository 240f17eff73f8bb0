/*
 * Drives drag-to-dock for the side panel. While the left mouse button is held during a window
 * move, it finds the first other dockable window under the cursor, shows that window's indicator
 * on the half the cursor is in, and starts a 100 ms timer. The timer keeps restarting while the
 * button stays down and, once it is released, docks the panel into the last candidate through the
 * dock manager. The constructor registers this instance as the dock manager's
 * PrimeWindowViewModel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Prime
{

    public class PrimeWindowViewModel: SeViewModelBase
    {
        /// <summary>
        /// Virtual-key code of the left mouse button, passed to GetAsyncKeyState.
        /// </summary>
        public const int VK_LBUTTON = 1;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IPrimeDockManager _primeDockManager;
        private readonly DispatcherTimer _checkMouseUpTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(100),
            IsEnabled = false
        };

        /// <summary>
        /// Starts as an empty candidate so the first HideDockIndicator call does nothing; becomes
        /// null when a move finds no target.
        /// </summary>
        private DockCandidate _dockCandidate = new DockCandidate();


        public PrimeWindowViewModel(IGlobalWindowManager globalWindowManager,
                                    IPrimeDockManager primeDockManager, ILoginManager loginManager)
        {
            _globalWindowManager = globalWindowManager;
            _primeDockManager = primeDockManager;
            LoginManager = loginManager;
            _checkMouseUpTimer.Tick += CheckMouseUpTimer_Tick;
            _primeDockManager.PrimeWindowViewModel = this;
        }

        /// <inheritdoc />
        public override void Cleanup()
        {
            // Unhooks and stops the timer so no pending tick can dock after cleanup.
            _checkMouseUpTimer.Tick -= CheckMouseUpTimer_Tick;
            _checkMouseUpTimer.Stop();
            base.Cleanup();
        }

        public void WindowMoved(ICanDockPrime movedWindow)
        {
            if (!_primeDockManager.IsDragAndDockEnabled)
            {
                return;
            }

            if (!IsMouseDown())
            {
                return;
            }

            if (_dockCandidate != null)
            {
                _dockCandidate.HideDockIndicator();
            }

            // Windows are taken in GetSortedWindows order, so the first one whose rectangle
            // contains the cursor wins; the moved window itself is excluded.
            _dockCandidate = _globalWindowManager.GetSortedWindows()
                .Where(window => !ReferenceEquals(window, movedWindow) && window is ICanDockPrime)
                .Select(window => new { window, dockSide = GetDockPosition(window, Cursor.Position)})
                .Where(a => a.dockSide != PrimeDockPosition.None)
                .Select(a => new DockCandidate(a.window as ICanDockPrime, a.dockSide))
                .FirstOrDefault();

            if (_dockCandidate != null)
            {
                // The indicator and IsAboutToBeDocked are set only if the button is still down at
                // this point.
                if (RestartCheckMouseUpTimer(verifyMouseDown:true))
                {
                    _dockCandidate.DisplayDockIndicator();
                    _globalWindowManager.PrimeViewModel.IsAboutToBeDocked = true;
                }
            }
            else
            {
                // No target: the timer stops, and with the candidate null a later tick would not
                // dock either.
                _checkMouseUpTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Setting IsEnabled, then Stop, then Start resets the interval, so the tick fires 100 ms
        /// after the latest call. Returns false without touching the timer when verification is
        /// requested and the button is up.
        /// </summary>
        private bool RestartCheckMouseUpTimer(bool verifyMouseDown)
        {
            if (verifyMouseDown && !IsMouseDown())
            {
                return false;
            }
            _checkMouseUpTimer.IsEnabled = true;
            _checkMouseUpTimer.Stop();
            _checkMouseUpTimer.Start();
            return true;
        }

        /// <summary>
        /// Splits the window rectangle into equal left and right halves; e.g. X 0 and width 1000:
        /// cursor X 499 gives Left, 500 gives Right, and a point outside the rectangle gives None.
        /// </summary>
        private PrimeDockPosition GetDockPosition(Window window, System.Drawing.Point point)
        {
            var rect = _globalWindowManager.GetWindowRect(window);
            var width = rect.Width/2;
            var left = new RectangleF(rect.X, rect.Y, width, rect.Height);
            if (left.Contains(point))
            {
                return PrimeDockPosition.Left;
            }
            var right = new RectangleF(rect.X + width, rect.Y, width, rect.Height);
            if (right.Contains(point))
            {
                return PrimeDockPosition.Right;
            }

            return PrimeDockPosition.None;
        }

        private void CheckMouseUpTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so each tick runs once; it is re-enabled only while the button is
            // held.
            _checkMouseUpTimer.IsEnabled = false;
            if (IsMouseDown())
            {
                RestartCheckMouseUpTimer(verifyMouseDown:false);
                return;
            }
            if (_dockCandidate != null)
            {
                _primeDockManager.DockPrimeInTabWindow(_dockCandidate.Candidate, _dockCandidate.Side);
            }
        }

        private static bool IsMouseDown()
        {
            // GetAsyncKeyState sets the most significant bit while the key is down, which makes
            // the returned short negative.
            return Win32.GetAsyncKeyState(VK_LBUTTON) < 0;
        }

        public ILoginManager LoginManager { get; private set; }

        public IPrimeDockManager PrimeDockManager => _primeDockManager;

        internal void PromptToExitApplication(Window ownerWindow)
        {
            _globalWindowManager.PromptToExitApplication(ownerWindow);
        }
    }
}
