using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Interfaces.Overlays;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Hands a controller the element its video is drawn on, once that element exists. A monitor given a
    /// memory manager registers itself with it until it is disposed.
    /// </summary>
    public class ElementCreationMonitor : IDisposable
    {
        private readonly TaskCompletionSource<IElement> _created = new TaskCompletionSource<IElement>();
        private readonly IMemoryManager _memoryManager;
        private readonly string _registrationKey;

        public ElementCreationMonitor()
        {
        }

        public ElementCreationMonitor(IMemoryManager memoryManager)
        {
            _memoryManager = memoryManager;
            _registrationKey = memoryManager?.Register(this);
        }

        /// <summary>
        /// The element handed to OnCreated.
        /// </summary>
        public IElement CreatedItem { get; private set; }

        public bool IsCreated => CreatedItem != null;

        /// <summary>
        /// Completes when the element (and the window it is in) exists.
        /// </summary>
        public Task WindowCreatedTask => _created.Task;

        public void OnCreated(IElement element)
        {
            if (element == null)
            {
                return;
            }

            CreatedItem = element;
            _created.TrySetResult(element);
        }

        public void Dispose()
        {
            if (_registrationKey != null)
            {
                _memoryManager.Unregister(_registrationKey);
            }
        }
    }
}
