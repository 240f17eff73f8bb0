// Stand-in for the video management server's client SDK (Dranetia.Serenity): the display settings of a map.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerMapSettings : ISerMapSettings
    {
        private uint _backgroundColor;
        private uint _cameraNumberColor;
        private bool _showCameraNumbers;
        private int _markerSize;
        private int _mapZoomLevel;
        private bool _showHoverInfo;
        private bool _centerOnAlarm;
        private bool _switchMapOnAlarm;
        private bool _switchAutomatically;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsDirty { get; set; }
        public uint BackgroundColor { get => _backgroundColor; set => Set(ref _backgroundColor, value); }
        public uint CameraNumberColor { get => _cameraNumberColor; set => Set(ref _cameraNumberColor, value); }
        public bool ShowCameraNumbers { get => _showCameraNumbers; set => Set(ref _showCameraNumbers, value); }
        public int MarkerSize { get => _markerSize; set => Set(ref _markerSize, value); }
        public int MapZoomLevel { get => _mapZoomLevel; set => Set(ref _mapZoomLevel, value); }
        public bool ShowHoverInfo { get => _showHoverInfo; set => Set(ref _showHoverInfo, value); }
        public bool CenterOnAlarm { get => _centerOnAlarm; set => Set(ref _centerOnAlarm, value); }
        public bool SwitchMapOnAlarm { get => _switchMapOnAlarm; set => Set(ref _switchMapOnAlarm, value); }
        public bool SwitchAutomatically { get => _switchAutomatically; set => Set(ref _switchAutomatically, value); }

        /// <summary>
        /// A changed value marks the settings dirty and is announced.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            IsDirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
