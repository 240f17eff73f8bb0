using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Tab.Messages
{
    /// <summary>
    /// Message that indicates a new cell grid layout definition should be applied.
    /// </summary>
    public class ChangeLayoutMessage : MessageBase
    {
        /// <summary>
        /// Contains the new layout definition that was requested to be applied.
        /// </summary>
        public ISerCellGridDefinition LayoutDefinition { get; set; }

        /// <summary>
        /// Gets or sets the target window to Apply change layout.
        /// </summary>
        public ISerWindow TargetWindow { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLayoutMessage"/> class.
        /// </summary>
        /// <param name="layoutDefinition">The cell grid layout definition or a normalized layout.</param>
        /// <param name="targetWindow">The target window to apply change layout.</param>
        public ChangeLayoutMessage(ISerCellGridDefinition layoutDefinition, ISerWindow targetWindow)
        {
            // Both values are settable after construction, so a recipient can see changed values.
            LayoutDefinition = layoutDefinition;
            TargetWindow = targetWindow;
        }
    }
}
