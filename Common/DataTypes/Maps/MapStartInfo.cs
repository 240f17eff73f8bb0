using Dranetia.Phoenix.Interfaces.Maps;

namespace Dranetia.Phoenix.DataTypes.Maps
{
    public class MapStartInfo : IMapStartInfo
    {
        /// <summary>
        /// The id is stored as given, null included.
        /// </summary>
        public MapStartInfo(string id)
        {
            ID = id;
        }

        public string ID { get; }
    }
}
