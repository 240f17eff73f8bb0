// Stand-in for the video management server's client SDK (Dranetia.Serenity): sent when a PTZ preset was or was not found.
namespace Dranetia.Serenity.Messages
{
    public class PresetFoundStatusMessage
    {
        public PresetFoundStatusMessage(bool presetFound)
        {
            PresetFound = presetFound;
        }

        public bool PresetFound { get; }
    }
}
