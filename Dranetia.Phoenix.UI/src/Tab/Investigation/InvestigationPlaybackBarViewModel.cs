/*
 * Declares the investigation tab's export-clip edit records and its playback bar view model.
 * ExportClipEditInfo holds a clip's current and saved start and end, its edit type and its visual
 * element. IsEqual compares two such records by control identity, edit type, the control's
 * rendered width and all four times. InvestigationPlaybackBarViewModel adds to the shared sync
 * playback bar base a lazily built list of InvestigationPlaybackType values for the view to bind
 * to.
 */
using System;
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;
using Dranetia.Phoenix.UI.Playback.Managers;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    public enum ExportAction
    {
        Add,
        Remove
    }

   

    public class ExportClipEditInfo
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        /// <summary>
        /// Null when no saved value exists. IsEqual treats two nulls as equal here and for
        /// SavedEnd.
        /// </summary>
        public DateTime? SavedStart { get; set; }

        public DateTime? SavedEnd { get; set; }

        public ExportClipEditType EditType { get; set; }

        public System.Windows.FrameworkElement ExportClipControl { get; set; }

        public static bool IsEqual(ExportClipEditInfo obj1, ExportClipEditInfo obj2)
        {
            if (obj1 == obj2)
            {
                return true;
            }

            if (obj1 == null || obj2 == null)
            {
                // Reached only when exactly one side is null, so this yields false.
                return obj1 == obj2;
            }

            // Compared by reference, so records for different elements are never equal, whatever
            // their times.
            if (obj1.ExportClipControl != obj2.ExportClipControl)
            {
                return false;
            }

            if (obj1.EditType != obj2.EditType)
            {
                return false;
            }

            // Because ActualWidth is compared, two records with identical times still differ once
            // their element renders at another width. Equals on the boxed doubles also counts two
            // NaN widths as equal.
            return object.Equals(obj1.ExportClipControl.ActualWidth, obj2.ExportClipControl.ActualWidth) &&
                DateTime.Equals(obj1.Start, obj2.Start) &&
                DateTime.Equals(obj1.End, obj2.End) &&
                object.Equals(obj1.SavedStart, obj2.SavedStart) &&
                object.Equals(obj1.SavedEnd, obj2.SavedEnd);
        }
    }

    public class InvestigationPlaybackBarViewModel : SyncPlaybackBarViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InvestigationPlaybackBarViewModel"/> class.
        /// </summary>
        /// <param name="playbackManagerFactory">The playback manager factory.</param>
        /// <param name="bookmarkManager">The bookmark manager.</param>
        /// <param name="clipManager">The clip manager.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="securityManager">The security manager.</param>
        /// <param name="jumpToPopupModel">The jump to popup model.</param>
        public InvestigationPlaybackBarViewModel(IPlaybackManagerFactory playbackManagerFactory,
            IBookmarkManager bookmarkManager, IClipManager clipManager, IDispatcher dispatcher,
            ISecurityManager securityManager, JumpToPopupViewModel jumpToPopupModel)
            : base(playbackManagerFactory, bookmarkManager, clipManager, dispatcher, securityManager,
                                  jumpToPopupModel)
        {
        }

        #endregion
        #region Properties (Public)

        #region PlaybackTypes Property

        private ObservableCollection<InvestigationPlaybackType> _playbackTypes;

        /// <summary>
        /// Built on first read from the InvestigationPlaybackType values. Assigning null makes the
        /// next read rebuild that default list.
        /// </summary>
        public ObservableCollection<InvestigationPlaybackType> PlaybackTypes
        {
            get
            {
                if (_playbackTypes == null)
                {
                    _playbackTypes = Core.Helper.GetEnumTypeObservableCollection<InvestigationPlaybackType>();
                }
                return _playbackTypes;
            }
            set
            {
                Set(ref _playbackTypes, value, nameof(PlaybackTypes));
            }
        }
        #endregion
        #endregion
    }

  
}
