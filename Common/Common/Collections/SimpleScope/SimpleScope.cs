using System;
using System.Threading;

namespace Dranetia.Phoenix.Common.Collections.SimpleScope
{
    /// <summary>
    /// A scope that is active from Begin until the returned context is disposed; nested Begins
    /// keep it active until the outermost context ends, which raises Ended.
    /// </summary>
    public class SimpleScope
    {
        private int _depth;

        public bool IsActive => _depth > 0;

        public event EventHandler Ended;

        public Context Begin()
        {
            Interlocked.Increment(ref _depth);
            return new Context(this);
        }

        private void End()
        {
            if (Interlocked.Decrement(ref _depth) == 0)
            {
                Ended?.Invoke(this, EventArgs.Empty);
            }
        }

        public class Context : IDisposable
        {
            private SimpleScope _scope;
            private readonly System.Diagnostics.Stopwatch _stopwatch = System.Diagnostics.Stopwatch.StartNew();

            internal Context(SimpleScope scope)
            {
                _scope = scope;
            }

            /// <summary>
            /// The milliseconds since the context began.
            /// </summary>
            public long ElapsedMilliseconds => _stopwatch.ElapsedMilliseconds;

            public void Dispose()
            {
                Interlocked.Exchange(ref _scope, null)?.End();
            }
        }
    }
}
