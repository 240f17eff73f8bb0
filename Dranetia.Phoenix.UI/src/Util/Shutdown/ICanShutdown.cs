/*
 * Describes an item that takes part in shutdown. It carries a shutdown status, saves its state
 * asynchronously, and exposes a ReadyForShutdown event next to a RaiseReadyForShutdown method and
 * a close command.
 */
using Dranetia.Phoenix.UI.Dialogs;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Util.Shutdown
{
   public interface ICanShutdown : IActionableItem, INotifyPropertyChanged
   {
      PhxShutdownStatus ShutdownStatus { get; set; }
      void RaiseReadyForShutdown();
      event EventHandler<ShutdownObjectEventArgs> ReadyForShutdown;

      Task SaveState();
      bool HasPlugin { get; }
      System.Windows.Input.ICommand CloseCommand { get; }
   }
}
