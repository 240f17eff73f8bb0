using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Overlays;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Hands a controller the element its video is drawn on, once that element exists.
    /// </summary>
    public class ElementCreationMonitor
    {
        private readonly TaskCompletionSource<IElement> _created = new TaskCompletionSource<IElement>();

        public event EventHandler<IElement> Created;

        public IElement Element { get; private set; }

        public Task<IElement> ElementCreated => _created.Task;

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
    }
}
