namespace Dranetia.Phoenix.Common.Interfaces
{
    /// <summary>
    /// Tells the version of the installed product.
    /// </summary>
    public interface IVersionInformationProvider
    {
        string GetVersion();
    }
}
