namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// A system the host is connected to; two infos are equal when every field is.
    /// </summary>
    public class SystemInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string AuthToken { get; set; }

        public string BaseURI { get; set; }

        public override bool Equals(object obj)
        {
            return obj is SystemInfo other && Id == other.Id && Name == other.Name &&
                   AuthToken == other.AuthToken && BaseURI == other.BaseURI;
        }

        public override int GetHashCode()
        {
            return (Id ?? string.Empty).GetHashCode();
        }
    }
}
