// Stand-in for the Teigha (ODA) SDK: the SDK error.
namespace Teigha.Core
{
    public class OdError : System.Exception
    {
        public OdError(string message) : base(message)
        {
        }
    }
}
