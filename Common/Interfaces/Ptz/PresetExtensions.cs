using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    public static class PresetExtensions
    {
        /// <summary>
        /// The camera's presets; triggering one goes through the collection's permission check.
        /// </summary>
        public static ISet<IPreset> AsSet(this SerPtzPresets presets)
        {
            return new HashSet<IPreset>(presets.Items.Select(p => new SerenityPreset(p, presets.TriggerPreset)));
        }

        /// <summary>
        /// The camera's patterns; triggering one starts it.
        /// </summary>
        public static ISet<IPreset> AsSet(this ISerPtzPatterns patterns)
        {
            return new HashSet<IPreset>(patterns.Items.Select(p => new SerenityPreset(p, patterns.TriggerPattern)));
        }
    }
}
