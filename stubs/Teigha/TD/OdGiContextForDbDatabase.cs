// Stand-in for the Teigha (ODA) SDK: the drawing context that ties a database to a device.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdGiContextForDbDatabase : OdRxObject
    {
        public OdDbDatabase Database { get; private set; }

        public static OdGiContextForDbDatabase createObject() => new OdGiContextForDbDatabase();

        public void enableGsModel(bool enable)
        {
        }

        public void setDatabase(OdDbDatabase db) => Database = db;

        public OdDbDatabase getDatabase() => Database;
    }
}
