namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Implementers control whether the shared drag-and-drop handling applies through the flag
    /// below.
    /// </summary>
    public interface ICanBeDropTarget
    {
        /// <summary>
        /// Gets or sets a flag indicating whether ELNORA's DragDrop capabilities should be used.
        /// By default this flag is set to true. Setting this flag to false will make this control
        /// opt out of ELNORA's DragDrop capabilities and implement its own.
        /// Currently our Cells use this flag to allow Camera Imports from the old OpsC code base.
        /// </summary>
        bool MakeOpsCenterDropTarget { get; set; }
    }
}
