/*
 * Playback controls; all members are asynchronous except StopSpeedAutoIncrement. The speed methods
 * default autoIncrement to true.
 */
using System.Threading.Tasks;

namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IPlaybackModeInput
    {
        Task SpeedForward(bool allowFractionalSpeeds, bool autoIncrement = true);
        Task SpeedReverse(bool allowFractionalSpeeds, bool autoIncrement = true);
        Task StepBack();
        Task StepForward();
        void StopSpeedAutoIncrement();
        Task SkipSeconds(int numSeconds);
        Task Pause();
        Task Play();
        Task Play(double speed);
        Task Live();
    }
}
