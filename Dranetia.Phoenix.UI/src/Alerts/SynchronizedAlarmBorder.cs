/*
 * Makes every alarm border flash in step. A border joins one shared static timer while IsAlarm is
 * true and it is loaded, and leaves it otherwise. On every FLASH_INTERVAL tick the timer sets
 * IsBorderOn to the same value on all registered borders and then flips it, so they show one
 * phase. The timer runs only while at least one border is registered, and a border leaving the set
 * has IsBorderOn reset to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Alerts
{
   public class SynchronizedAlarmBorder : Border
   {
      internal static readonly TimeSpan FLASH_INTERVAL = TimeSpan.FromMilliseconds(500);                       // half a second between each border change

      /// <summary>
      /// Static, so every instance shares one phase. DispatcherTimer binds to the dispatcher of the
      /// thread that first initializes this type.
      /// </summary>
      private static readonly SynchronizedAlarmBorderTimer _synchronizedTimer = new SynchronizedAlarmBorderTimer(); // single timer for all borders

      public static readonly DependencyProperty IsAlarmProperty = DependencyProperty.Register("IsAlarm", typeof(bool), typeof(SynchronizedAlarmBorder),
         new FrameworkPropertyMetadata(false, (IsAlarmPropertyChanged)));

      public bool IsAlarm
      {
         get { return (bool)GetValue(IsAlarmProperty); }
         set { SetValue(IsAlarmProperty, value); }
      }

      static void IsAlarmPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         (d as SynchronizedAlarmBorder).IsAlarmPropertyChanged();
      }

      public static readonly DependencyProperty IsBorderOnProperty = DependencyProperty.Register("IsBorderOn", typeof(bool), typeof(SynchronizedAlarmBorder),
         new FrameworkPropertyMetadata(false));

      public bool IsBorderOn
      {
         get { return (bool)GetValue(IsBorderOnProperty); }
         set { SetValue(IsBorderOnProperty, value); }
      }

      static SynchronizedAlarmBorder()
      {
         DefaultStyleKeyProperty.OverrideMetadata(typeof(SynchronizedAlarmBorder), new FrameworkPropertyMetadata(typeof(SynchronizedAlarmBorder)));
      }

      public SynchronizedAlarmBorder()
      {
         Loaded += SynchronizedAlarmBorder_Loaded;
         Unloaded += SynchronizedAlarmBorder_Unloaded;
      }

      private void SynchronizedAlarmBorder_Loaded(object sender, RoutedEventArgs e)
      {
         HandleAlarmState();
      }

      private void SynchronizedAlarmBorder_Unloaded(object sender, RoutedEventArgs e)
      {
         HandleAlarmState();
      }

      void IsAlarmPropertyChanged()
      {
         HandleAlarmState();
      }

      /// <summary>
      /// Loaded and Unloaded both call this; IsLoaded is false during Unloaded, so an unloaded
      /// border always leaves the shared set.
      /// </summary>
      void HandleAlarmState()
      {
         if (IsAlarm && IsLoaded)
         {
            _synchronizedTimer.Add(this);
         }
         else
         {
            _synchronizedTimer.Remove(this);
         }
      }
   }

   public class SynchronizedAlarmBorderTimer
   {
      readonly System.Collections.Concurrent.ConcurrentDictionary<SynchronizedAlarmBorder, byte> _borders = new System.Collections.Concurrent.ConcurrentDictionary<SynchronizedAlarmBorder, byte>();
      readonly DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Render);

      /// <summary>
      /// Starts true, so the first tick turns borders on. The phase then persists across stops of
      /// the timer, since only ticks flip it.
      /// </summary>
      bool _borderOn = true;

      public SynchronizedAlarmBorderTimer()
      {
         _timer.Interval = SynchronizedAlarmBorder.FLASH_INTERVAL;
         _timer.IsEnabled = false;

         _timer.Tick += Timer_Tick;
      }

      void Timer_Tick(object sender, EventArgs e)
      {
         if (_borders.Count > 0)
         {
            AnimateBorders();
         }
         else
         {
            // A tick with no borders left turns the timer off.
            HandleTimer();
         }
      }

      internal void Add(SynchronizedAlarmBorder element)
      {
         _ = _borders.TryAdd(element, 0);
         HandleTimer();
      }

      internal void Remove(SynchronizedAlarmBorder element)
      {
         _ = _borders.TryRemove(element, out byte _);

         // Clears the flag so a border that leaves while shown does not stay on.
         if (element.IsBorderOn)
         {
            element.IsBorderOn = false;
         }
         HandleTimer();
      }

      void AnimateBorders()
      {
         foreach (var kvp in _borders)
         {
            kvp.Key.IsBorderOn = _borderOn;
         }

         _borderOn = !_borderOn;
      }

      [System.Diagnostics.Conditional("DEBUG")]
      void LogIfNotLoaded(SynchronizedAlarmBorder border)
      {
         if (!border.IsLoaded)
         {
            Phoenix.Common.Logging.Log.Warn("Unloaded SynchronizedAlarmBorder found.");
         }
      }

      void HandleTimer()
      {
         // The timer is enabled exactly while the set is non-empty; comparing first avoids
         // needless resets of the timer.
         bool shouldBeEnabled = _borders.Count > 0;

         if (_timer.IsEnabled != shouldBeEnabled)
         {
            _timer.IsEnabled = shouldBeEnabled;
         }
      }
   }
}
