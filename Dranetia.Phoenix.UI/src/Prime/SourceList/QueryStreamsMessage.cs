/*
 * Empty messenger signal that OnScreenDataSourceManager.QueryAllStreams broadcasts without a
 * token.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class QueryStreamsMessage : MessageBase
    {
    }
}
