namespace Dranetia.Phoenix.UI.Cell
{
    using Dranetia.Phoenix.Common;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.UI.Cell.Util;
    using Dranetia.Phoenix.UI.ViewModel;
    using Dranetia.Serenity.Interfaces.Custom;

    /// <summary>
    /// View model for a empty cell. Handles interaction for the empty cell UI.
    /// </summary>
    public class EmptyCellViewModel : CellViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyCellViewModel" /> class.
        /// </summary>
        /// <param name="viewModelContext">The view model context.</param>
        /// <param name="cellEnvironment">The cell environment.</param>
        public EmptyCellViewModel(ViewModelContext viewModelContext, CellEnvironment cellEnvironment) 
            : base(viewModelContext, cellEnvironment)
        {
        }

        /// <summary>
        /// An empty cell shows no content, so it has no refresh rate to update.
        /// </summary>
        public override void UpdateRefreshRate()
        {
            // no refresh update so do nothing.
        }
    }
}
