/*
 * Keeps a single IPtzControllerBase in a static field, so every reader and writer of PtzController
 * shares the same instance.
 */
namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public class CurrentPtzController
    {
        static IPtzControllerBase ptzController;

        public static IPtzControllerBase PtzController
        {
            get { return ptzController; }
            set { ptzController = value; }
        }
    }
}
