// Stand-in for the video management server's client SDK (Dranetia.Serenity): an auxiliary command (wiper, IR...) of a device.
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerAuxiliaryCommand
    {
        AuxiliaryCommandType Type { get; }
        string VendorCommand { get; }
        Task<bool> Trigger();
    }
}
