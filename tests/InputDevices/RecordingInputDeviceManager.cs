using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

namespace Dranetia.Phoenix.Tests.InputDevices
{
    /// <summary>
    /// The tests' own input device manager (until the main client's manager builds): it records
    /// every action the devices call, by name and arguments.
    /// </summary>
    public class RecordingInputDeviceManager : IInputDeviceManager, IPlaybackModeInput, IPtzModeInput,
        INavigationModeInput, IAssignDataSourceModeInput, IDatePickerModeInput, IDialogEnterModeInput
    {
        /// <summary>
        /// Every read and write of _calls locks on the list itself, because devices may record from
        /// their own threads while a test reads.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        public bool PausedInPlayback { get; set; }

        /// <summary>
        /// Hands out a copy taken under the lock, so a caller can enumerate it while devices keep
        /// adding calls.
        /// </summary>
        public IList<string> Calls
        {
            get { lock (_calls) { return _calls.ToList(); } }
        }

        public void Clear()
        {
            lock (_calls)
            {
                _calls.Clear();
            }
        }

        /// <summary>
        /// Waits up to two seconds for a call that matches and returns it, or null.
        /// </summary>
        public string WaitFor(Func<string, bool> match)
        {
            // Polls the copied list every 10 ms. Calls recorded before the wait began also match,
            // so only calls made after a Clear are guaranteed to be new.
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < 2000)
            {
                // FirstOrDefault returns the oldest matching entry, not the latest.
                var call = Calls.FirstOrDefault(match);
                if (call != null)
                {
                    return call;
                }
                Thread.Sleep(10);
            }
            // Null means nothing matched within the two seconds.
            return null;
        }

        /// <summary>
        /// Matches the whole recorded text: a call with arguments is recorded as "SkipSeconds 5",
        /// so waiting for "SkipSeconds" alone never matches it.
        /// </summary>
        public string WaitFor(string call) => WaitFor(c => c == call);

        private void Record(string call, params object[] args)
        {
            lock (_calls)
            {
                // With no arguments only the name is stored. Otherwise the name, a space and the
                // arguments joined by commas are stored, e.g. HandleData(1, 2, 3, 4) gives
                // "HandleData 1,2,3,4". Each argument is formatted with ToString in the current
                // culture, so a double such as 1.5 may read "1,5" on some machines.
                _calls.Add(args.Length == 0 ? call : call + " " + string.Join(",", args));
            }
        }

        /// <summary>
        /// Records before returning an already finished task, so a device that awaits the call goes
        /// on at once with the entry already in place.
        /// </summary>
        private Task RecordAsync(string call, params object[] args)
        {
            Record(call, args);
            return Task.CompletedTask;
        }

        public void Connected(DeviceTypeId deviceTypeId) => Record(nameof(Connected), deviceTypeId);
        public void Disconnected(DeviceTypeId deviceTypeId) => Record(nameof(Disconnected), deviceTypeId);
        /// <summary>
        /// Only the shortcut number is kept; the keyboard argument does not appear in the entry.
        /// </summary>
        public void LoadShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardWithGKeys) => Record(nameof(LoadShortcut), shortcutNumber);
        public Task EnterPlayback() => RecordAsync(nameof(EnterPlayback));
        public Task TogglePlayback() => RecordAsync(nameof(TogglePlayback));
        /// <summary>
        /// Not recorded. It returns whatever the test put in PausedInPlayback, which lets a test
        /// steer devices that branch on the pause state.
        /// </summary>
        public bool IsPausedInPlayback() => PausedInPlayback;
        public Task TogglePlayPause(double speed) => RecordAsync(nameof(TogglePlayPause), speed);
        public void ToggleSyncPlayback() => Record(nameof(ToggleSyncPlayback));
        public void AddBookmark() => Record(nameof(AddBookmark));
        public void JumpToNextBookmark() => Record(nameof(JumpToNextBookmark));
        public void JumpToPreviousBookmark() => Record(nameof(JumpToPreviousBookmark));
        public void ChangeLayout(LayoutType layoutType) => Record(nameof(ChangeLayout), layoutType);
        public void IncreaseLayout() => Record(nameof(IncreaseLayout));
        public void DecreaseLayout() => Record(nameof(DecreaseLayout));
        public void Snapshot() => Record(nameof(Snapshot));
        public void ExitFullscreenOrToggleNavigationInputMode() => Record(nameof(ExitFullscreenOrToggleNavigationInputMode));
        /// <summary>
        /// The flag is always recorded, so a call with the default gives "TogglePtzInputMode
        /// False".
        /// </summary>
        public void TogglePtzInputMode(bool forceDigital = false) => Record(nameof(TogglePtzInputMode), forceDigital);
        public void LoadLastViewedCamera() => Record(nameof(LoadLastViewedCamera));
        public void Previous() => Record(nameof(Previous));
        public void Next() => Record(nameof(Next));
        public void UnloadDataSource() => Record(nameof(UnloadDataSource));
        public void UnloadAllDataSources() => Record(nameof(UnloadAllDataSources));
        public void ToggleDatePicker() => Record(nameof(ToggleDatePicker));
        public void ToggleFullscreen() => Record(nameof(ToggleFullscreen));
        public void ShowHelp() => Record(nameof(ShowHelp));
        public void ShowKeyboardShortcutHelp() => Record(nameof(ShowKeyboardShortcutHelp));
        public void ShowCellCallUpDialog() => Record(nameof(ShowCellCallUpDialog));
        public void WantNavigationMode() => Record(nameof(WantNavigationMode));

        /// <summary>
        /// Neither flag is recorded, so tests can only check that the call happened.
        /// </summary>
        public Task SpeedForward(bool allowFractionalSpeeds, bool autoIncrement = true) => RecordAsync(nameof(SpeedForward));
        public Task SpeedReverse(bool allowFractionalSpeeds, bool autoIncrement = true) => RecordAsync(nameof(SpeedReverse));
        public Task StepBack() => RecordAsync(nameof(StepBack));
        public Task StepForward() => RecordAsync(nameof(StepForward));
        public void StopSpeedAutoIncrement() => Record(nameof(StopSpeedAutoIncrement));
        public Task SkipSeconds(int numSeconds) => RecordAsync(nameof(SkipSeconds), numSeconds);
        public Task Pause() => RecordAsync(nameof(Pause));
        public Task Play() => RecordAsync(nameof(Play));
        /// <summary>
        /// Both Play overloads record under "Play"; only this one adds the speed.
        /// </summary>
        public Task Play(double speed) => RecordAsync(nameof(Play), speed);
        public Task Live() => RecordAsync(nameof(Live));

        public void HandleData(int x, int y, int z, int u) => Record(nameof(HandleData), x, y, z, u);
        public void ZoomInContinuous() => Record(nameof(ZoomInContinuous));
        public void ZoomOutContinuous() => Record(nameof(ZoomOutContinuous));
        public void PanLeftContinuous() => Record(nameof(PanLeftContinuous));
        public void PanRightContinuous() => Record(nameof(PanRightContinuous));
        public void TiltUpContinuous() => Record(nameof(TiltUpContinuous));
        public void TiltDownContinuous() => Record(nameof(TiltDownContinuous));
        public void StopContinuousPtz() => Record(nameof(StopContinuousPtz));
        public void DecreaseFocus() => Record(nameof(DecreaseFocus));
        public void IncreaseFocus() => Record(nameof(IncreaseFocus));
        public void StopFocus() => Record(nameof(StopFocus));
        public void OpenIris() => Record(nameof(OpenIris));
        public void CloseIris() => Record(nameof(CloseIris));
        public void StopIris() => Record(nameof(StopIris));
        public void PtzHome() => Record(nameof(PtzHome));

        public void NavigateLeft() => Record(nameof(NavigateLeft));
        public void NavigateRight() => Record(nameof(NavigateRight));
        public void NavigateUp() => Record(nameof(NavigateUp));
        public void NavigateDown() => Record(nameof(NavigateDown));
        public void NavigateStop() => Record(nameof(NavigateStop));

        public void AssignDataSource() => Record(nameof(AssignDataSource));
        public void JumpToTime() => Record(nameof(JumpToTime));
        public void CloseCellCallUpDialog() => Record(nameof(CloseCellCallUpDialog));
        public void Backspace() => Record(nameof(Backspace));
        public void GoToPreset() => Record(nameof(GoToPreset));
        public void MonitorSelect() => Record(nameof(MonitorSelect));
        public void CellSelect() => Record(nameof(CellSelect));

        public void DatePickerEnter() => Record(nameof(DatePickerEnter));
        public void DatePickerLeft() => Record(nameof(DatePickerLeft));
        public void DatePickerRight() => Record(nameof(DatePickerRight));
        public void DatePickerUp() => Record(nameof(DatePickerUp));
        public void DatePickerDown() => Record(nameof(DatePickerDown));
        public void DatePickerStop() => Record(nameof(DatePickerStop));
        public void DatePickerJumpRight() => Record(nameof(DatePickerJumpRight));
        public void DatePickerJumpLeft() => Record(nameof(DatePickerJumpLeft));

        public void DialogEnter() => Record(nameof(DialogEnter));
    }
}
