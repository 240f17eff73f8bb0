/*
 * Declares an empty sync data source update message and a VCR controls view model that only
 * forwards its popup model.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Playback;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class UpdateSyncPlaybackDataSourceModelMessage : MessageBase
    {
    }

    public class SyncVcrControlsViewModel : VcrControlsViewModelBase
    {
        public SyncVcrControlsViewModel(JumpToPopupViewModel jumpToPopupModel) : base(jumpToPopupModel)
        {
        }
    }
}
