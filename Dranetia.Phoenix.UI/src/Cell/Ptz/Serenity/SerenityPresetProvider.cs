/*
 * Adapts Serenity presets for the shared preset provider base, which is built from the given
 * controller. The only override turns the preset collection into a set through its AsSet method.
 */
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityPresetProvider : PresetProviderBase
    {
        public SerenityPresetProvider(ISerPtzController serPtzController) : base(serPtzController)
        {
        }

        protected override ISet<IPreset> CreateSetOfPresets(SerPtzPresets serPresets)
        {
            return serPresets.AsSet();
        }
    }
}
