/*
 * Translates the plugin-side AnchorTypes enum into the anchor enum carried by
 * SetOverlayAnchorRequest.
 */
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Extensions
{
	public static class AnchorTypeExtensions
	{
		public static SetOverlayAnchorRequest.Types.AnchorType ToAnchorType(this AnchorTypes anchorType)
		{
			switch (anchorType)
			{
				case AnchorTypes.BOTTOM: return SetOverlayAnchorRequest.Types.AnchorType.BOTTOM;
				case AnchorTypes.TOP: return SetOverlayAnchorRequest.Types.AnchorType.TOP;
				case AnchorTypes.LEFT: return SetOverlayAnchorRequest.Types.AnchorType.LEFT;
				case AnchorTypes.RIGHT: return SetOverlayAnchorRequest.Types.AnchorType.RIGHT;
				// Any value other than the four edges, including values outside the declared
				// members, maps to INFRONT rather than throwing.
				default: return SetOverlayAnchorRequest.Types.AnchorType.INFRONT;
			}
		}
	}
}
