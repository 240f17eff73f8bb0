// Stand-in for the video management server's client SDK (Dranetia.Serenity): the PTZ presets of a camera.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Resources
{
    public class SerPtzPresets
    {
        public IList<SerPtzPreset> Items { get; set; } = new List<SerPtzPreset>();
        public bool HasAddPresetPermission { get; set; }
        public bool HasAddDigitalPresetPermission { get; set; }
        public bool HasTriggerPresetPermission { get; set; }

        public Task<bool> AddPreset(int index)
        {
            if (!HasAddPresetPermission || Items.Any(p => p.Index == index))
            {
                return Task.FromResult(false);
            }
            Items.Add(new SerPtzPreset { Index = index, Name = index.ToString(), Owner = this });
            return Task.FromResult(true);
        }

        public Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null)
        {
            if (!HasAddDigitalPresetPermission)
            {
                return Task.FromResult(false);
            }
            var index = Items.Count == 0 ? 1 : Items.Max(p => p.Index) + 1;
            Items.Add(new SerPtzPreset { Index = index, Name = name, Description = description, X = x, Y = y, Z = z, Owner = this });
            return Task.FromResult(true);
        }

        /// <summary>
        /// The stand-in moves no camera; a preset that does not exist cannot be triggered.
        /// </summary>
        public Task TriggerPreset(int index)
        {
            if (!HasTriggerPresetPermission || Items.All(p => p.Index != index))
            {
                return Task.FromException(new System.InvalidOperationException($"No preset {index}"));
            }
            return Task.CompletedTask;
        }
    }
}
