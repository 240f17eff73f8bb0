using System.Runtime.Serialization;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>A TabModeModel that represents the normal type.</summary>
  [DataContract]
  public class NormalTabModeModel : TabModeModel
  {
    /// <summary>
    /// Side panel is always hidden in normal tab mode
    /// </summary>
    public override bool IsSidePanelVisible
    {
      // Fixed to false. CollabTabModeModel inherits this override.
      get { return false; }
    }

    public override TabModeType TabModeType
    {
      get { return TabModeType.Normal; }
    }
  }
}
