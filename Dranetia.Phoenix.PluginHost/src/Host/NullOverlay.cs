/*
 * No-op overlay handler; its shared Instance ignores play/pause, timer and removal notifications,
 * so calls to it have no effect.
 */
using System;

using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    class NullOverlay : IOCCPluginOverlay
    {
        internal static readonly NullOverlay Instance = new NullOverlay();

        public void OnVideoPlayPause(string dataSourceId, string number, bool live, bool playing, DateTime utcTime)
        {
            // Do nothing
        }

        public void OnVideoRemoved()
        {
            // Do nothing
        }

        public void OnVideoTimer(DateTime utcTime)
        {
            // Do nothing
        }
    }
}
