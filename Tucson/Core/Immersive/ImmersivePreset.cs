using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// A saved position of a panoramic video's steerable view; triggering it turns the view there.
    /// Deleting or repositioning it goes to the server, where the server allows it.
    /// </summary>
    public class ImmersivePreset : IPreset
    {
        private readonly Func<Task<bool>> _delete;
        private readonly Func<Task<bool>> _reposition;
        private readonly IImmersivePtzOperations _operations;

        public ImmersivePreset(string name, string description, Func<Task<bool>> delete, double x, double y, double z,
            IImmersivePtzOperations operations, Func<Task<bool>> reposition)
        {
            Name = name;
            Description = description;
            _delete = delete;
            X = x;
            Y = y;
            Z = z;
            _operations = operations;
            _reposition = reposition;
        }

        /// <summary>
        /// Immersive presets are known by name, not by number.
        /// </summary>
        public int Index => 0;

        public string Name { get; }

        public string Description { get; }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public bool CanDelete => _delete != null;

        public bool CanReposition => _reposition != null;

        public Task Trigger()
        {
            return _operations.SetAbsoluteCoords(X, Y, Z, SubCell.PtzableView);
        }

        public Task<bool> Delete()
        {
            return _delete?.Invoke() ?? Task.FromResult(false);
        }

        public Task<bool> Reposition()
        {
            return _reposition?.Invoke() ?? Task.FromResult(false);
        }
    }
}
