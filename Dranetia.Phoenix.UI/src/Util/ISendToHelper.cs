/*
 * Builds tab definition models from tabs or from a single data source. It sends a data source or a
 * tab definition to the saved view launcher at a chosen position, and the playback state is
 * optional with a default of null.
 */
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.View;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Util
{
   public interface ISendToHelper
   {
      IList<TabDefinitionModel> WrapSerTabsInTabDefinitionModels(IList<ISerTab> tabsList);

      TabDefinitionModel CreateTabDefinitionModelForDataSource(ISerDataSource dataSource, ISerPlaybackState playbackState = null);

      void SendDataSourceToSavedViewLauncher(ISerDataSource dataSource, SavedViewLauncherPosition savedViewLauncherPosition, ISerPlaybackState playbackState = null);

      void SendTabToSavedViewLauncher(ITabDefinitionModel tabDefinitionModel, SavedViewLauncherPosition savedViewLauncherPosition);
   }
}
