using System;

namespace Dranetia.Phoenix.UI.Alerts
{
   /// <summary>
   /// One-shot timer on an Rx scheduler: each Start schedules a single Elapsed after Interval, and
   /// the caller restarts it for the next cycle.
   /// </summary>
   public class KeyedTimer : IDisposable
   {
      private readonly System.Reactive.Concurrency.IScheduler _scheduler;
      System.IDisposable _pendingActionHandle = System.Reactive.Disposables.Disposable.Empty;

      public object Key { get; private set; }
      public TimeSpan Interval { get; set; }

      public event EventHandler Elapsed;

      public KeyedTimer(object key, System.Reactive.Concurrency.IScheduler scheduler)
      {
         Key = key;
         _scheduler = scheduler;
      }

      public void Start()
      {
         // The previous handle is overwritten without being disposed, so only the latest Start can
         // be cancelled by Stop.
         _pendingActionHandle = System.Reactive.Concurrency.Scheduler.Schedule(_scheduler, Interval, RaiseElapsed);
      }

      public void Stop()
      {
         _pendingActionHandle.Dispose();
      }

      public void Dispose()
      {
         Stop();
      }

      private void RaiseElapsed()
      {
         Elapsed?.Invoke(this, EventArgs.Empty);
      }
   }
}
