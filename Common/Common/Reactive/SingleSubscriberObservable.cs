using System;
using System.Reactive;
using System.Reactive.Disposables;

namespace Dranetia.Phoenix.Common.Reactive
{
    /// <summary>
    /// An observable that one subscriber at a time listens to; each Poke sends it a signal.
    /// </summary>
    public class SingleSubscriberObservable : IObservable<Unit>
    {
        private volatile IObserver<Unit> _observer;

        public IDisposable Subscribe(IObserver<Unit> observer)
        {
            _observer = observer;
            return Disposable.Create(() =>
            {
                if (_observer == observer)
                {
                    _observer = null;
                }
            });
        }

        /// <summary>
        /// Signals the current subscriber; does nothing while there is none.
        /// </summary>
        public void Poke()
        {
            _observer?.OnNext(Unit.Default);
        }
    }
}
