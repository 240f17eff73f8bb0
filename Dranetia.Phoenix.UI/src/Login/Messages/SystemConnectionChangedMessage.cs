/*
 * MVVM Light message describing a system connection change through three optional system
 * properties: connected, disconnected or modified.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Login.Messages
{
    public class SystemConnectionChangedMessage : MessageBase
    {
        #region PROPERTIES

        public SystemModel ConnectedSystem { get; set; }

        public SystemModel DisconnectedSystem { get; set; }

        public SystemModel ModifiedSystem { get; set; }

        #endregion

        #region TEXT

        public override string ToString()
        {
            string text;
            // Only one system appears in the text, chosen by priority: connected, then
            // disconnected, then modified. If several are set, only the first non-null one is
            // logged; with none set, the text reads No SystemModel.
            if (ConnectedSystem != null)
            {
                text = $"Connected-System={ConnectedSystem.Name}, Status={ConnectedSystem.ConnectionStatus}";
            }
            else if (DisconnectedSystem != null)
            {
                text = $"Disconnected-System={DisconnectedSystem.Name}, Status={DisconnectedSystem.ConnectionStatus}";
            }
            else if (ModifiedSystem != null)
            {
                text = $"Modified-System={ModifiedSystem.Name}, Status={ModifiedSystem.ConnectionStatus}";
            }
            else
            {
                text = "No SystemModel";
            }

            return $"SystemConnectionChangedMessage: {text}";
        }
        #endregion
    }
}
