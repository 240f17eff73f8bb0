/*
 * Drives a dialog where the operator either aborts a re-export or continues with the next clip.
 * Each command sets the passed window's DialogResult and closes it, and Continue is enabled only
 * when the view model was constructed with hasNextClip true. ShouldContinue turns that result back
 * into a bool.
 */
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using GalaSoft.MvvmLight.Command;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
   public class AbortReexportWindowViewModel : CommonViewModelBase
   {
      private const bool ABORT = false;
      private const bool CONTINUE = true;
      private readonly bool _hasNextClip;

      public AbortReexportWindowViewModel( bool hasNextClip)
      {
         this._hasNextClip = hasNextClip;
         this.AbortCommand = new RelayCommand<ICloseable>(
            this.ExecuteAbortCommand);
         this.ContinueCommand = new RelayCommand<ICloseable>(
            this.ExecuteContinueCommand,
            this.CanExecuteContinueCommand);
      }

      public RelayCommand<ICloseable> AbortCommand { get; }

      public RelayCommand<ICloseable> ContinueCommand { get; }

      private void ExecuteAbortCommand(ICloseable window)
      {
         window.DialogResult = ABORT;
         window.Close();
      }

      private bool CanExecuteContinueCommand(ICloseable window)
      {
         return this._hasNextClip;
      }

      private void ExecuteContinueCommand(ICloseable window)
      {
         window.DialogResult = CONTINUE;
         window.Close();
      }
      
      public static bool ShouldContinue(bool? dialogResult)
      {
         // Only an exact true means continue; false, or a null result from closing the window some
         // other way, both mean abort.
         return dialogResult == CONTINUE;
      }
   }
}
