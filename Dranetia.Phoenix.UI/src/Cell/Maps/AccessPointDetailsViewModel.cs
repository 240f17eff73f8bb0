/*
 * View model for one access point's details panel. It exposes read-only fields from the access
 * point and its device, plus lock and unlock commands. Both commands run through one shared
 * routine that raises IsBusy while the call is pending. The access status starts from the access
 * point's status list and is replaced afterwards only when EventReceived is called with an
 * access-control event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Maps
{
    public class AccessPointDetailsViewModel : CommonViewModelBase
    {
        private readonly ISerDevice _device;
        private readonly ISerAccessPoint _accessPoint;
        private readonly ISerRepository _repository;
        private bool _isBusy;

        public AccessPointDetailsViewModel(ISerAccessPoint accessPoint, ISerDevice device, ISerRepository repository, IWorkspaceManager workspaceManager)
        {
            _device = device;
            _accessPoint = accessPoint;
            _repository = repository;
            WorkspaceManager = workspaceManager;
            // Only the first entry is used; an empty status list gives the type's default value.
            Status = _accessPoint.Status.FirstOrDefault();
            // Taken once at construction: IsOnline is a plain property that neither tracks later
            // State changes nor raises change notifications.
            IsOnline = _accessPoint.State == DeviceState.Online;
            LockCommand = new AsyncDelegateCommand(Lock);
            UnlockCommand = new AsyncDelegateCommand(Unlock);
        }
        public ICommand LockCommand { get; }
        public ICommand UnlockCommand { get; }
        public string Id => _accessPoint.ID;

        public string Name => _accessPoint.Name;

        public DeviceState State => _accessPoint.State;

        public AccessStatus Status { get; private set; }

        public string AccessPointType => _accessPoint.AccessType.ToString();

        public string Model => _device.Model;

        public string Ip => _device.Ip;

        public string Serial => _device.Serial;

        public string SoftwareVersion => _device.Version;

        public bool IsOnline { get; set; }

        public bool IsBusy
        {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }
        public IWorkspaceManager WorkspaceManager { get; }

        private Task Unlock()
        {
            return LockOrUnlock(lockAccess: false);
        }

        private Task Lock()
        {
            return LockOrUnlock(lockAccess: true);
        }

        /// <summary>
        /// IsBusy stays true only while the call is awaited. A failed lock or unlock is logged as a
        /// warning and not rethrown, so the command completes normally. The finally block clears
        /// IsBusy on success and on failure alike.
        /// </summary>
        private async Task LockOrUnlock(bool lockAccess)
        {
            IsBusy = true;
            try
            {
                if (lockAccess)
                {
                    await _accessPoint.Lock(60);
                }
                else
                {
                    await _accessPoint.Unlock(60);
                }
            }
            catch (Exception ex)
            {
                Log.WarnException("Failed to lock/unlock access point", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Status has a private setter that does not notify, so the change is announced by hand
        /// here; without it, bound views would keep showing the old status.
        /// </summary>
        internal void EventReceived(AccessControlEventMessage message)
        {
            Status = message.Event.Situation_Type.ToNewAccessStatus();
            NotifyPropertyChanged(nameof(Status));
        }
    }
}
