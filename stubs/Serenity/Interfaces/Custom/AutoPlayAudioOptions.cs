// Stand-in for the video management server's client SDK (Dranetia.Serenity): AutoPlayAudioOptions.
namespace Dranetia.Serenity.Interfaces.Custom
{
    public enum AutoPlayAudioOptions
    {
        LastActiveCell,
        None
    }
}
