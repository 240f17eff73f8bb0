using System;
using System.Reactive.Subjects;
using Dranetia.Phoenix.Interfaces.Windows;

namespace Dranetia.Phoenix.DataTypes.Windows
{
    public class WindowDimensionProvider : IWindowDimensionChangeProvider
    {
        /// <summary>
        /// A plain Subject: observers only get changes reported after they subscribe, and nothing
        /// is replayed.
        /// </summary>
        private readonly Subject<IntPtr> _changes = new Subject<IntPtr>();

        public void OnDimensionChanged(IntPtr windowHandle)
        {
            _changes.OnNext(windowHandle);
        }

        public IDisposable Subscribe(IObserver<IntPtr> observer)
        {
            return _changes.Subscribe(observer);
        }
    }
}
