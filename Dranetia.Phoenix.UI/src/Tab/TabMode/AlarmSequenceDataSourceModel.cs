using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Serenity.Interfaces;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>
  /// An IxmeriaDataSourceModel that keeps track of the alarm types that are currently in the ISerAlarm
  /// dataset but did not trigger any alarm notifications.
  /// </summary>
  public class AlarmSequenceDataSourceModel : IxmeriaDataSourceModel
  {
    /// <summary>
    /// Set of situation type strings. It starts empty and can be replaced only from inside this
    /// class.
    /// </summary>
    public HashSet<string> NoAckNeededSituationTypesReceived { get; private set; } = new HashSet<string>();

    public AlarmSequenceDataSourceModel(ISerDataSource serDataSource)
      : base(serDataSource)
    {
    }

    #region Static Members

    /// <summary>
    /// Treats two events as equal when their ID strings match, regardless of other fields.
    /// </summary>
    private static readonly IEqualityComparer<ISerEvent> EVENT_COMPARER
      = LambdaComparer.Create<ISerEvent, string>(evnt => evnt.ID);

    #endregion
  }
}
