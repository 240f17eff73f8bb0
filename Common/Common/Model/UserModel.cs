using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A user as the client shows it; the product's user models derive from it.
    /// </summary>
    public class UserModel : SeObservableObject
    {
    }
}
