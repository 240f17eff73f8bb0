namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCPluginReserved
    {
        /// <summary>
        /// Takes both a unique identifier and a number.
        /// </summary>
        void ReservedSetDataSource(string uniqueIdentifier, string number);
    }
}
