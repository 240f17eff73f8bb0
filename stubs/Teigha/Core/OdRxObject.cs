// Stand-in for the Teigha (ODA) SDK: base of the SDK objects; Dispose releases the managed wrapper only.
namespace Teigha.Core
{
    public class OdRxObject : System.IDisposable
    {
        public static void ReleasePointer(OdRxObject obj)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
