namespace Dranetia.Phoenix.Common.Networking
{
    /// <summary>
    /// The main client's HTTP client factory.
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
    }
}
