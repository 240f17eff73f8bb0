// Stand-in for the Teigha (ODA) SDK: the system services base class.
namespace Teigha.Core
{
    public class RxSystemServicesImpl : OdRxObject
    {
    }
}
