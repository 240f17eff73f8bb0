using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Util
{
   /// <summary>
   /// Allow for HoverContentPanelViewModel to create view models within view models without using IoC methods (default constructors)
   /// </summary>
   public interface IHoverContentPanelViewModelFactory
   {
      /// <summary>
      /// autoLoadData starts loading data as soon as the view model is made; hideThumbnail leaves
      /// the image out of the hover panel.
      /// </summary>
      DataSourceInfoViewModel NewDataSourceInfoViewModel(ISerDataSource serDataSource, bool autoLoadData = true, bool hideThumbnail = false);
      BookmarkHoverViewModel NewBookmarkHoverViewModel(BookmarkModel bookmarkModel);
   }
}
