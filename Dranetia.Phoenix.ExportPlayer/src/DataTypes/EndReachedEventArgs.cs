/*
 * Carries the clip whose end was reached, which is null when the parameterless constructor is
 * used, together with a settable LastPlaySpeed value.
 */
using System;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    public class EndReachedEventArgs : EventArgs
    {
        public EndReachedEventArgs() { }

        public EndReachedEventArgs(ExportClipModel clip)
            : this()
        {
            Clip = clip;
        }

        public double LastPlaySpeed { get; set; }

        public ExportClipModel Clip { get; }
    }
}
