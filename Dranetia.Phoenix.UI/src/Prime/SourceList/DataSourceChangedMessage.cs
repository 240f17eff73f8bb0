/*
 * Messenger payload that carries a data source model to recipients; DataSource is set once in the
 * constructor and is read-only outside the class.
 */
using Dranetia.Phoenix.Common.Model;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DataSourceChangedMessage : MessageBase
    {
        public DataSourceChangedMessage(DataSourceModel datasource)
        {
            DataSource = datasource;
        }

        public DataSourceModel DataSource { get; private set; }
    }
}
