// Stand-in for the video management server's client SDK (Dranetia.Serenity): the thermal configuration of a device.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerConfigThermalEtd
    {
        bool Enabled { get; }
        double NormalRangeLowerBound { get; }
        double NormalRangeUpperBound { get; }
    }
}
