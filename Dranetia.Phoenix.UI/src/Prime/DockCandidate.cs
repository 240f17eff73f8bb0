/*
 * Pairs a window that can host the side panel with the side it would dock on, and shows or hides
 * that window's dock indicator for that side. The parameterless form holds no window and side
 * None, so both indicator calls then do nothing.
 */
using System.Windows;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Prime
{
    public class DockCandidate
    {
        internal readonly ICanDockPrime Candidate;
        internal readonly PrimeDockPosition Side;

        public DockCandidate() : this(null, PrimeDockPosition.None)
        {
        }

        public DockCandidate(ICanDockPrime candidate, PrimeDockPosition side)
        {
            Candidate = candidate;
            Side = side;
        }

        internal void DisplayDockIndicator()
        {
            if (Candidate == null)
            {
                return;
            }
            Candidate.DisplayDockIndicator(Side);
        }

        internal void HideDockIndicator()
        {
            if (Candidate == null)
            {
                return;
            }
            Candidate.HideDockIndicator();
        }
    }
}
