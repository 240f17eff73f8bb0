/*
 * Gives sixteen compass directions for mouse PTZ, plus NONE.
 */
namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse
{
    public enum PtzDirection
    {
        /// <summary>
        /// Listed counterclockwise from N in 22.5 degree steps, so W is 4 (90 degrees) and S is 8.
        /// </summary>
        N,
        NNW,
        NW,
        WNW,
        W,
        WSW,
        SW,
        SSW,
        S,
        SSE,
        SE,
        ESE,
        E,
        ENE,
        NE,
        NNE,
        /// <summary>
        /// NONE has value 16, after all sixteen directions.
        /// </summary>
        NONE
    }
}
