/*
 * Holds the clips a request returned, stamped with the time they were stored. ClipCache uses that
 * time to order entries for expiry.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    internal class ClipRequestResult
    {
        public ClipRequestResult(ClipRequest request, DateTime resultTime, List<IClipModel> clips)
        {
            Request = request;
            ResultTime = resultTime;
            Clips = clips;
        }

        /// <summary>
        /// The setters are protected, so only this class or a derived one can change these values
        /// after construction.
        /// </summary>
        public ClipRequest Request { get; protected set; }
        public DateTime ResultTime { get; protected set; }
        public List<IClipModel> Clips { get; protected set; }


        public override string ToString()
        {
            // ResultTime is converted to local time only for display in logs.
            return string.Format("[{0} -> {1} clips @ {2}]",Request, Clips.Count, ResultTime.ToLocalTime());
        }
    }
}
