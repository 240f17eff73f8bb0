/*
 * Declares messenger signals with no content apart from an optional field name on definition
 * changes. Receivers act on the message type itself.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Util.Messages
{
    public class WorkspaceManagerSavingDataObjectMessage : MessageBase
    {
    }

    public class WorkspaceDefinitionChangedMessage : MessageBase
    {
        public string FieldName { get; set; }

        public WorkspaceDefinitionChangedMessage(string fieldName = null)
        {
            FieldName = fieldName;
        }
    }

    public class WorkspaceManagerReLoadedMessage : MessageBase
    { }


    internal class CheckMapLoadedMessage : MessageBase {

    }
}
