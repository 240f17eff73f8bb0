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

        public event EventHandler<IElement> Created;

        public IElement Element { get; private set; }

        /// <summary>
        /// The element handed to OnCreated (the same as Element).
        /// </summary>
        public IElement CreatedItem => Element;

        public bool IsCreated => Element != null;

        public Task<IElement> ElementCreated => _created.Task;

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

            Element = element;
            _created.TrySetResult(element);
            Created?.Invoke(this, element);
        }

        public void Dispose()
        {
            Created = null;
            if (_registrationKey != null)
            {
                _memoryManager.Unregister(_registrationKey);
            }
        }
    }
}
