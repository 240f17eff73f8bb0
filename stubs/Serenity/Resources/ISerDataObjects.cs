// Stand-in for the video management server's client SDK (Dranetia.Serenity): the client data objects of a user.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources.Requests;

namespace Dranetia.Serenity.Resources
{
    public interface ISerDataObjects
    {
        List<SerDataObject> Items { get; set; }
        Task<bool> AddDataObjectAsync(SerNewDataObjectRequest request);
    }
}
