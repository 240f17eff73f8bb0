/*
 * Shows an image whose Source may be an OdaD3DImage and keeps that image's render size matched to
 * the space this element takes up. Changes to Source, ActualWidth or ActualHeight are handled at
 * once through OnPropertyChanged. SizeChanged events go through a throttled Rx subscription, which
 * is created on Loaded and disposed on Unloaded. Both routes end in UpdateSourceSize, which passes
 * the size to the OdaD3DImage.
 */
#region Using

using System;
using System.Collections;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions.NumericExtensions;

#endregion

namespace Dranetia.Phoenix.Maps.Oda
{
    internal class HostImage : Image
    {
        #region Fields

        private static readonly TimeSpan SizeChangeThrottleTime = TimeSpan.FromMilliseconds(100);
        private readonly IObservable<System.Reactive.EventPattern<SizeChangedEventArgs>> _sizeChangedObserver;

        private IDisposable _sizeChangedSubscription = Disposable.Empty;
        #endregion

        #region Constructor

        public HostImage()
        {
            Loaded += HostImage_Loaded;
            Unloaded += HostImage_Unloaded;

            _sizeChangedObserver = Observable.FromEventPattern<SizeChangedEventArgs>(this, nameof(SizeChanged));
        }

        #endregion

        #region Private implementation

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            var changeProperties = new ArrayList
            {
                "Source", nameof(ActualHeight), nameof(ActualWidth)
            };
            if (changeProperties.Contains(e.Property.Name))
            {
                UpdateSourceSize();
            }
        }



        private void HostImage_Unloaded(object sender, RoutedEventArgs e)
        {
            _sizeChangedSubscription.Dispose();
        }

        private void HostImage_Loaded(object sender, RoutedEventArgs e)
        {
            // Disposing first keeps a repeated Loaded from leaving two subscriptions alive.
            _sizeChangedSubscription.Dispose();
            // Throttle waits until 100 ms pass with no further SizeChanged event, so a burst of
            // resizes yields one update; ObserveOnDispatcher runs the callback on the element's
            // dispatcher thread.
            _sizeChangedSubscription = _sizeChangedObserver
                .Throttle(SizeChangeThrottleTime)
                .ObserveOnDispatcher()
                .Subscribe(args => { UpdateSourceSize(); });
        }

        private void UpdateSourceSize()
        {
            if (Source is OdaD3DImage image)
            {
                var size = GetAvailableSize();
                image.OnSizeChanged(size);
            }
        }

        /// <summary>
        /// Prefers this element's size, falls back to the parent's when either own dimension fails
        /// IsPositiveValue, and returns Size.Empty when neither qualifies.
        /// </summary>
        private Size GetAvailableSize()
        {
            if (ActualWidth.IsPositiveValue() && ActualHeight.IsPositiveValue())
            {
                return new Size(ActualWidth, ActualHeight);
            }

            if (Parent is FrameworkElement fe && fe.ActualWidth.IsPositiveValue() &&
                fe.ActualHeight.IsPositiveValue())
            {
                return new Size(fe.ActualWidth, fe.ActualHeight);
            }

            return Size.Empty;
        }

        #endregion
    }
}
