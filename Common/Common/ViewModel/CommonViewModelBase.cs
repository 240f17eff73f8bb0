using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// Base of the client's view models: MVVM Light's ViewModelBase (Set, Cleanup) plus NotifyPropertyChanged.
    /// </summary>
    public class CommonViewModelBase : ViewModelBase
    {
        public CommonViewModelBase()
        {
        }

        public CommonViewModelBase(GalaSoft.MvvmLight.Messaging.IMessenger messenger) : base(messenger)
        {
        }

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
