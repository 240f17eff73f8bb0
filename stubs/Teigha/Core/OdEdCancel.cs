// Stand-in for the Teigha (ODA) SDK: the exception that cancels a user prompt.
namespace Teigha.Core
{
    public class OdEdCancel : System.Exception
    {
        public OdEdCancel() : base("Cancelled")
        {
        }
    }
}
