namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostRegisterForDragDrop
    {
        /// <summary>
        /// Pass true to receive drops; dropped data can be read with LaunchContentHelpers.
        /// </summary>
        void RegisterForDragDrop(bool send);
    }
}
