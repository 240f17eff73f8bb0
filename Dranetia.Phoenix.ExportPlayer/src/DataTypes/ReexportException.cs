/*
 * Exception that carries a separate message for display to the user. Nothing is passed to the base
 * constructor, so the base Message keeps its default text.
 */
using System;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    public class ReexportException : Exception
    {
        public ReexportException(string userFriendlyErrorMessage)
        {
            UserFriendlyErrorMessage = userFriendlyErrorMessage;
        }

        public string UserFriendlyErrorMessage { get; }
    }
}
