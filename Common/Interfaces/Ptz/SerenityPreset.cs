using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// A preset or pattern that a Serenity camera holds.
    /// </summary>
    public class SerenityPreset : IPreset
    {
        private readonly SerPtzPreset _preset;
        /// <summary>
        /// The owning collection's trigger: a preset is triggered through that collection, not
        /// through SerPtzPreset itself.
        /// </summary>
        private readonly Func<int, Task> _trigger;

        public SerenityPreset(SerPtzPreset preset, Func<int, Task> trigger)
        {
            _preset = preset;
            _trigger = trigger;
        }

        /// <summary>
        /// Each member reads the wrapped preset when it is accessed; no values are held in this
        /// class.
        /// </summary>
        public int Index => _preset.Index;

        public string Name => _preset.Name;

        public string Description => _preset.Description;

        public bool CanDelete => _preset.CanDelete;

        public bool CanReposition => _preset.CanReposition;

        public Task Trigger() => _trigger(_preset.Index);

        public Task<bool> Delete() => _preset.DeleteAsync();

        public Task<bool> Reposition() => _preset.Reposition();
    }
}
