/*
 * Creates the plugin view model for a given video cell.
 */
namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    public interface IPluginViewModelFactory
    {
        IPluginViewModel Get(VideoCellViewModelBase videoCell);
    }
}
