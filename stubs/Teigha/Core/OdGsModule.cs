// Stand-in for the Teigha (ODA) SDK: a graphics module, which creates devices.
namespace Teigha.Core
{
    public class OdGsModule : OdRxModule
    {
        internal OdGsModule(string name) : base(name)
        {
        }

        public OdGsDevice createDevice() => new OdGsDevice();
    }
}
