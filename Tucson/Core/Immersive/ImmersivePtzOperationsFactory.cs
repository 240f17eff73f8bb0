namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Gives the operations that steer a cell's immersive video, or null when it shows none.
    /// </summary>
    public class ImmersivePtzOperationsFactory
    {
        public IImmersivePtzOperations Get(IHaveTucsonController provider)
        {
            var controller = provider?.TucsonController as TucsonController;
            return controller?.ImmersiveView == null ? null : new ImmersivePtzOperations(controller.ImmersiveView);
        }
    }
}
