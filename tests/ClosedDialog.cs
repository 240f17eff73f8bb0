using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Tests
{
    /// <summary>
    /// The window a dialog's view model closes (its real ones are WPF windows, which Mono cannot load).
    /// </summary>
    public sealed class ClosedDialog : ICloseable
    {
        public bool? DialogResult { get; set; }

        public bool Closed { get; private set; }

        public void Close()
        {
            Closed = true;
        }
    }
}
