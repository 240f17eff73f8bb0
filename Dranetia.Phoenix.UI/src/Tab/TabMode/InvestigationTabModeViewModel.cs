/*
 * Binds an InvestigationTabModeModel to the shared TabModeViewModel behaviour and adds nothing of
 * its own.
 */
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>Provides a Tab that is associated with an InvestigationTabModeModel.</summary>
  public class InvestigationTabModeViewModel : TabModeViewModel
  {
    #region Constructors

    /// <summary>
    /// The typed tabMode parameter limits this view model to investigation tab modes; all arguments
    /// go unchanged to the base constructor.
    /// </summary>
    public InvestigationTabModeViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory,
                                         InvestigationTabModeModel tabMode, TabViewModel parentTabViewModel)
      : base(securityManager, schedulerFactory, tabMode, parentTabViewModel)
    {
    }

    #endregion
  }
}
