using System.Diagnostics.CodeAnalysis;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces;
using Dranetia.Phoenix.Shared;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Audio;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Serenity;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Cell.Plugin;
using PropertyChanged;
// ReSharper restore RedundantUsingDirective

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// VideoCellViewModel controls the view and actions relating to a video cell
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class VideoCellViewModel : VideoCellViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModelContext">Tools for dispatching, etc.</param>
        /// <param name="videoCellEnvironment">Tools for doing video cell stuff, such as the workspace manager and Tucson streams controller.</param>
        public VideoCellViewModel(ViewModelContext viewModelContext, VideoCellEnvironment videoCellEnvironment)
            : base(viewModelContext, videoCellEnvironment)
        {
        }
        #endregion

        /// <summary>
        /// Used as a diagnostic label. Both the data source and the cell definition may be null,
        /// and then an empty name or index is printed instead of throwing, e.g.
        /// [VideoCellViewModel: "" index=].
        /// </summary>
        public override string ToString()
        {
            return $"[VideoCellViewModel: \"{DataSource?.Name}\" index={CellDefinition?.Index}]";
        }
    }
}
