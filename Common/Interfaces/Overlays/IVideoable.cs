namespace Dranetia.Phoenix.Interfaces.Overlays
{
    /// <summary>
    /// The video layer of an element: it redraws on request, follows the element when it moves and
    /// can cover a reload with a still image of the last frame (the swap image).
    /// </summary>
    public interface IVideoable
    {
        System.Windows.FrameworkElement Visual { get; }

        bool IsReady { get; }

        void OnUpdateRequested(object requester);

        void OnVideoMoved();

        void UpdateSwapImage();

        void ShowSwapImage();

        void HideSwapImage();
    }
}
