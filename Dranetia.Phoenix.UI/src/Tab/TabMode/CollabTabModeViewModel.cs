using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>Provides a Tab that is associated with a CollabTabModeModel. Mainly Normal Tab</summary>
  public class CollabTabModeViewModel : TabModeViewModel
  {
    #region Constructors

    /// <summary>
    /// Adds nothing to the base view model. The collaboration mode inherits its hidden side panel
    /// from NormalTabModeModel.
    /// </summary>
    public CollabTabModeViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory,
                                  CollabTabModeModel tabMode, TabViewModel parentTabViewModel)
      : base(securityManager, schedulerFactory, tabMode, parentTabViewModel)
    {
    }

    #endregion
  }
}
