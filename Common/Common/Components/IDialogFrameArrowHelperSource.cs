using System.Windows;
using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// What DialogFrameArrowHelper needs to place a popup beside its target with the frame's arrow
    /// pointing at the target.
    /// </summary>
    public interface IDialogFrameArrowHelperSource
    {
        Popup Popup { get; }
        FrameworkElement PopupPlacementTarget { get; }
        double HorizontalOffset { get; }
        double VerticalOffset { get; }
        PlacementMode PopupPlacement { get; }
        PlacementMode? BackupPopupPlacement { get; }
        double BackupHorizontalOffset { get; }
        double BackupVerticalOffset { get; }
        DialogFrame DialogFrame { get; }
        bool CenterPopupOnArrow { get; }
        double? ArrowVerticalInset { get; }
        double? ArrowHorizontalInset { get; }
        double ArrowOffsetVerticalTweak { get; }
        double ArrowOffsetHorizontalTweak { get; }
    }
}
