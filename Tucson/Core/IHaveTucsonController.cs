namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Something (a cell) that shows video through a Tucson controller.
    /// </summary>
    public interface IHaveTucsonController
    {
        ITucsonController TucsonController { get; }
    }
}
