// Stand-in for the video management server's client SDK (Dranetia.Serenity): a paged answer: its pages as they come, and its end.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Utils
{
    public class ObservableResult<T>
    {
        private readonly Task<IList<T>> _task;

        /// <summary>
        /// The pages come from the given load; the whole list is the task's result.
        /// </summary>
        public ObservableResult(Task<IList<T>> load)
        {
            _task = load;
            Observable = new PageObservable(load);
        }

        public IObservable<PageData<T>> Observable { get; }

        public Task<IList<T>> Task => _task;

        public TaskAwaiter<IList<T>> GetAwaiter() => _task.GetAwaiter();

        private class PageObservable : IObservable<PageData<T>>
        {
            private readonly Task<IList<T>> _load;

            public PageObservable(Task<IList<T>> load)
            {
                _load = load;
            }

            public IDisposable Subscribe(IObserver<PageData<T>> observer)
            {
                var subscription = new Subscription();
                _load.ContinueWith(t =>
                {
                    if (subscription.Disposed)
                    {
                        return;
                    }
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        observer.OnError(t.Exception?.GetBaseException() ?? new TaskCanceledException());
                        return;
                    }
                    observer.OnNext(new PageData<T>(t.Result, t.Result.Count, t.Result.Count));
                    observer.OnCompleted();
                }, TaskScheduler.Default);
                return subscription;
            }
        }

        private class Subscription : IDisposable
        {
            public bool Disposed { get; private set; }

            public void Dispose() => Disposed = true;
        }
    }
}
