// Stand-in for the video management server's client SDK (Dranetia.Serenity): reads the client's own data from a client data object.
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Resources.Custom
{
    public static class SerDataObjectExtensions
    {
        public static ISerClientDataObject GetClientDataObject(this ISerDataObject dataObject)
        {
            return SerClientDataObject.Parse(dataObject as SerDataObject);
        }
    }
}
