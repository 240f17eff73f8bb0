using System.Runtime.Serialization;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>A TabModeModel that represents the investigation type.</summary>
  [DataContract]
  public class InvestigationTabModeModel : TabModeModel
  {
    /// <summary>
    /// Side panel is always hidden in investigation tab mode
    /// </summary>
    public override bool IsSidePanelVisible
    {
      // Fixed to false. Any value restored through the DataContract does not affect this getter.
      get { return false; }
    }

    /// <summary>
    /// Serialization and view-model selection can rely on this constant type tag.
    /// </summary>
    public override TabModeType TabModeType
    {
      get { return TabModeType.Investigation; }
    }
  }
}
