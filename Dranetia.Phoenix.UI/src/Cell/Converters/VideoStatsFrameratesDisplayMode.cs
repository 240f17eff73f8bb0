/*
 * Chooses which framerates the video stats overlay shows: all of them, only rendered, or
 * configured plus rendered.
 */
namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public enum VideoStatsFrameratesDisplayMode
    {
        All,
        RenderedOnly,
        ConfiguredAndRendered
    }
}
