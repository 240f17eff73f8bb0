/*
 * Application operations that input devices call: connection notices keyed by DeviceTypeId,
 * playback, layout, camera selection and mode toggles. SpacemouseInputDevice reports connect and
 * disconnect through it and calls ExitFullscreenOrToggleNavigationInputMode on a knob push.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;

namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IInputDeviceManager
    {
        void Connected(DeviceTypeId deviceTypeId);
        void Disconnected(DeviceTypeId deviceTypeId);

        void LoadShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardWithGKeys);

        Task EnterPlayback();
        Task TogglePlayback();
        bool IsPausedInPlayback();
        Task TogglePlayPause(double speed);
        void ToggleSyncPlayback();
        void AddBookmark();
        void JumpToNextBookmark();
        void JumpToPreviousBookmark();
        void ChangeLayout(LayoutType layoutType);
        void IncreaseLayout();
        void DecreaseLayout();
        void Snapshot();
        void ExitFullscreenOrToggleNavigationInputMode();
        /// <summary>
        /// SpacemouseInputDevice passes whether the keyboard Alt key is held; other callers that
        /// omit it get false.
        /// </summary>
        void TogglePtzInputMode(bool forceDigital = false);
        void LoadLastViewedCamera();
        void Previous();
        void Next();
        void UnloadDataSource();
        void UnloadAllDataSources();
        void ToggleDatePicker();
        void ToggleFullscreen();
        void ShowHelp();
        void ShowKeyboardShortcutHelp();
        void ShowCellCallUpDialog();
        void WantNavigationMode();
    }
}
