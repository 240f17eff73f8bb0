// Stand-in for the video management server's client SDK (Dranetia.Serenity): a new client data object to store.
namespace Dranetia.Serenity.Resources.Requests
{
    public class SerNewDataObjectRequest
    {
        public SerNewDataObjectRequest(string clientType, string data)
        {
            ClientType = clientType;
            Data = data;
        }

        public string ClientType { get; set; }
        public string Data { get; }
        public bool Global { get; set; }
    }
}
