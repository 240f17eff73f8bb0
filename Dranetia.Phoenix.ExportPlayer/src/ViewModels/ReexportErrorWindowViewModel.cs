/*
 * Backs the modal dialog shown when re-exporting one clip fails. It validates and shows the clip
 * name and error message, and lets the user open the destination folder. It closes itself with a
 * true or false DialogResult, which the caller turns into a decision through ShouldContinue.
 * Continue is offered only when another clip follows; otherwise the abort button is labelled
 * Close.
 */
using System;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.ExportPlayer.Services;
namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    public class ReexportErrorWindowViewModel : CommonViewModelBase
    {
        /// <summary>
        /// These are the DialogResult values that the two buttons write and that ShouldContinue
        /// reads back.
        /// </summary>
        private static readonly bool ABORT = false;
        private static readonly bool CONTINUE = true;

        private readonly string _destinationDirectory;
        private readonly bool _hasNextClip;
        private readonly IReexportService _reexportService;
        public ReexportErrorWindowViewModel(
            string destinationDirectory,
            string clipName,
            string errorMessage,
            bool hasNextClip,
            bool anySuccessful,
            IReexportService reexportService)
        {
            // Each string is rejected when HasValue reports no value. A missing errorMessage
            // throws ArgumentNullException, while the other two throw ArgumentException.
            if (!destinationDirectory.HasValue())
            {
                throw new ArgumentException(nameof(destinationDirectory));
            }
            if (!clipName.HasValue())
            {
                throw new ArgumentException(nameof(clipName));
            }
            if (!errorMessage.HasValue())
            {
                throw new ArgumentNullException(nameof(errorMessage));
            }

            _destinationDirectory = destinationDirectory;
            ClipName = clipName;
            ErrorMessage = errorMessage;
            _hasNextClip = hasNextClip;
            AnySuccessful = anySuccessful;
            _reexportService = reexportService ?? throw new ArgumentNullException(nameof(reexportService));

            AbortCommand = new RelayCommand<ICloseable>(ExecuteAbortCommand);
            ContinueCommand = new RelayCommand<ICloseable>(ExecuteContinueCommand, CanExecuteContinueCommand);
            OpenDirectoryCommand = new RelayCommand(ExecuteOpenDirectoryCommand);
        }

        public RelayCommand<ICloseable> AbortCommand { get; }

        public RelayCommand<ICloseable> ContinueCommand { get; }

        public RelayCommand OpenDirectoryCommand { get; }

        public string ClipName { get; }

        public string ErrorMessage { get; }

        public string AbortText => _hasNextClip ? PhoenixStrings.AbortButton : PhoenixStrings.CloseButton;

        public bool AnySuccessful { get; }

        private void ExecuteAbortCommand(ICloseable obj)
        {
            // False here makes ShouldContinue report abort to the caller.
            obj.DialogResult = ABORT;
            obj.Close();
        }

        private bool CanExecuteContinueCommand(ICloseable obj)
        {
            // Without a next clip there is nothing to continue to, so the button stays disabled.
            return _hasNextClip;
        }

        private void ExecuteContinueCommand(ICloseable obj)
        {
            obj.DialogResult = CONTINUE;
            obj.Close();
        }

        private void ExecuteOpenDirectoryCommand()
        {
            _reexportService.TryOpenFolderAndSelectFile(_destinationDirectory);
        }

        public static bool ShouldContinue(bool? dialogResult)
        {
            // Comparing the nullable result with true also maps a dialog closed without a result
            // to abort. True gives true, while false or null gives false.
            return dialogResult == CONTINUE;
        }
    }
}
