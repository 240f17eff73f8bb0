/*
 * Ties a NormalTabModeModel to the shared TabModeViewModel behaviour; its only added member is a
 * Cleanup override.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>Provides a Tab that is associated with a NormalTabModeModel.</summary>
  public class NormalTabModeViewModel : TabModeViewModel
  {
    #region Constructors

    public NormalTabModeViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory,
                                  NormalTabModeModel tabMode, TabViewModel parentTabViewModel)
      : base(securityManager, schedulerFactory, tabMode, parentTabViewModel)
    {
    }

    #endregion

    /// <summary>
    /// Cleanup only calls the base implementation, so cleanup for normal tab modes matches
    /// TabModeViewModel exactly.
    /// </summary>
    public override void Cleanup()
    {
      base.Cleanup();
    }
  }
}
