using System.Runtime.Serialization;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>A TabModeModel that represents the collaboration type.</summary>
  [DataContract]
  public class CollabTabModeModel : NormalTabModeModel
  {
  }
}
