using System;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// The audio source an audio player has loaded.
    /// </summary>
    public class AudioModel
    {
        public AudioModel(string source)
        {
            Id = Guid.NewGuid();
            Source = source;
        }

        public Guid Id { get; }

        public string Source { get; }
    }
}
