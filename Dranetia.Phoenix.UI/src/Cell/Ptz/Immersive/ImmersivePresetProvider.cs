/*
 * Turns a SerPtzPresets list into a set of ImmersivePreset objects, each holding the same
 * operations instance that was passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class ImmersivePresetProvider: PresetProviderBase
    {
        private readonly IImmersivePtzOperations _operations;

        public ImmersivePresetProvider(ISerPtzController serPtzController, IImmersivePtzOperations operations): base(serPtzController)
        {
            _operations = operations;
        }

        protected override ISet<IPreset> CreateSetOfPresets(SerPtzPresets serPresets)
        {
            // A null preset container or null Items yields an empty set rather than null, so
            // callers can enumerate the result without checking.
            if (serPresets?.Items == null)
            {
                return new HashSet<IPreset>();
            }

            // Delete and reposition delegates are passed only when the preset reports CanDelete or
            // CanReposition, and default is passed otherwise; presets that are equal under
            // ImmersivePreset's equality collapse into one set entry.
            return new HashSet<IPreset>(
                serPresets.Items.Select(p => new ImmersivePreset(
                    p.Name,
                    p.Description,
                    p.CanDelete ? p.DeleteAsync : default, 
                    p.X,
                    p.Y,
                    p.Z,
                    _operations,
                    p.CanReposition ? p.Reposition : default)
                ));
        }
    }
}
