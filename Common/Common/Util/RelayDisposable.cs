using System;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Runs one action when created and the other when disposed (once), e.g. take and release a lock.
    /// </summary>
    public class RelayDisposable : IDisposable
    {
        private Action _onDispose;

        public RelayDisposable(Action onCreate, Action onDispose)
        {
            onCreate?.Invoke();
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            var onDispose = _onDispose;
            _onDispose = null;
            onDispose?.Invoke();
        }
    }
}
