/*
 * Carries a received tab definition, together with the instance that published it, from the
 * manager to every registered change processor.
 */
using System;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    public class CollabTabChangedMessage : MessageBase
    {
        public CollabTabChangedMessage(Guid originatorTabId, TabDefinitionModel newTab)
        {
            OriginatorTabId = originatorTabId;
            NewTab = newTab;
        }

        public Guid OriginatorTabId { get; }

        public TabDefinitionModel NewTab { get; }
    }
}
