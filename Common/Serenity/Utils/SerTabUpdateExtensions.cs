// Stand-in for the video management server's client SDK (Dranetia.Serenity): reads the collaborative tab change a client push event carries (kept in Common with the tabs).
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Utils
{
    public static class SerTabUpdateExtensions
    {
        /// <summary>
        /// The tab change in the event's data; false when the event carries none that reads.
        /// </summary>
        public static bool TryGetTabUpdateData(this ISerEvent serEvent, out SerTabUpdate tabUpdate)
        {
            tabUpdate = null;
            object data = null;
            if (serEvent?.Properties?.TryGetValue("data", out data) != true || data == null)
            {
                return false;
            }
            try
            {
                tabUpdate = JsonConvert.DeserializeObject<SerTabUpdate>(data as string ?? JsonConvert.SerializeObject(data));
            }
            catch (JsonException)
            {
                tabUpdate = null;
            }
            return tabUpdate?.Tab != null;
        }
    }
}
