namespace Dranetia.Phoenix.Common.Networking
{
    /// <summary>
    /// Makes the HTTP clients the client's services talk through (registered by the main client; nothing asks for a
    /// client yet).
    /// </summary>
    public interface IHttpClientFactory
    {
    }
}
