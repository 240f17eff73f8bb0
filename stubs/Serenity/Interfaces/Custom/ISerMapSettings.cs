// Stand-in for the video management server's client SDK (Dranetia.Serenity): the display settings of maps.
using System.ComponentModel;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerMapSettings : INotifyPropertyChanged
    {
        bool IsDirty { get; set; }
        uint BackgroundColor { get; set; }
        uint CameraNumberColor { get; set; }
        bool ShowCameraNumbers { get; set; }
        int MarkerSize { get; set; }
        int MapZoomLevel { get; set; }
        bool ShowHoverInfo { get; set; }
        bool CenterOnAlarm { get; set; }
        bool SwitchMapOnAlarm { get; set; }
        bool SwitchAutomatically { get; set; }
    }
}
