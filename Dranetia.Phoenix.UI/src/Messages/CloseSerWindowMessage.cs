using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Messages
{
    /// <summary>
    /// For closing a given SerWindow. Furthermore we can close a specific window when trying to switch to
    /// another window.
    /// </summary>
    public class CloseSerWindowMessage : MessageBase
    {
        /// <summary>
        /// Null when built with the parameterless constructor.
        /// </summary>
        public ISerWindow TabWindow { get; set; }

        public CloseSerWindowMessage( ISerWindow tabWindow )
        {
            TabWindow = tabWindow;
        }

        public CloseSerWindowMessage( )
        {
        }
    }
}
