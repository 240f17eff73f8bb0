namespace Dranetia.Phoenix.Interfaces.Cell
{
    /// <summary>
    /// What a cell is started with (a camera, a plug-in or a map).
    /// </summary>
    public interface ICellStartInfo
    {
    }
}
