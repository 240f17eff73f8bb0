using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using Dranetia.Phoenix.Common.ViewModel;
using System.Windows.Controls;
using Microsoft.Win32;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Opens the client's windows and its common dialogs with WPF.
    /// </summary>
    public class CommonGlobalWindowManager : ICommonGlobalWindowManager
    {
        private readonly IModalDialogService _modalDialogService;

        public CommonGlobalWindowManager(IModalDialogService modalDialogService)
        {
            _modalDialogService = modalDialogService;
        }

        /// <summary>
        /// Sets the given position and size of the window; a null value stays as it is.
        /// </summary>
        public static void MoveAndResizeWindow(Window window, double? left = null, double? top = null,
            double? width = null, double? height = null)
        {
            // Only moves and sizes; unlike MoveWindowHelper, there is no off-screen check.
            window.MoveAndResizeWindow(left, top, width, height);
        }

        public void ShowErrorDialog(ErrorDialogViewModel viewModel)
        {
            var window = new Window
            {
                Title = viewModel.Title,
                Content = new TextBlock { Text = viewModel.Message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = viewModel.WindowStartupLocation,
                Owner = viewModel.DialogOwner
            };
            // NaN means no limit. A set Width caps the window, so the message wraps at that width
            // instead of widening the dialog.
            if (!double.IsNaN(viewModel.Width))
            {
                window.MaxWidth = viewModel.Width;
            }
            // Shown through the modal dialog service rather than by calling ShowDialog here.
            _modalDialogService.ShowModalDialog(window);
        }

        public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel, Dranetia.Serenity.Interfaces.Custom.ISerWindow owner = null)
        {
            // The answer is read from the view model once ShowModalDialog returns, so the dialog
            // has to store it there.
            _modalDialogService.ShowModalDialog(new ConfirmationDialog(viewModel));
            return viewModel.DialogResult;
        }

        public string ShowOpenFileDialog(string title, string defaultExtension, string filter, string defaultPath = null)
        {
            // With CheckFileExists off, the name of a file that doesn't exist yet is returned as
            // well.
            var dialog = new OpenFileDialog { Title = title, DefaultExt = defaultExtension, Filter = filter, CheckFileExists = false, InitialDirectory = defaultPath };
            // ShowDialog returns bool?; only true gives a path, and cancelling or closing gives
            // null.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public IEnumerable<string> ShowOpenFilesDialog(string title, string defaultExtension, string filter, string defaultPath = null)
        {
            var dialog = new OpenFileDialog { Title = title, DefaultExt = defaultExtension, Filter = filter, Multiselect = true, InitialDirectory = defaultPath };
            // Cancelling gives an empty array, never null.
            return dialog.ShowDialog() == true ? dialog.FileNames : new string[0];
        }

        public T ShowWindow<T>(string windowPositionSettingKey = null, CommonViewModelBase viewModel = null, ApplicationSettingsBase appSettings = null, Window owner = null) where T : Window
        {
            T window = CreateWindow<T>(viewModel, owner);
            // Position is saved and restored only when both the key and the settings are given.
            if (windowPositionSettingKey != null && appSettings != null)
            {
                window.EnabledSaveRestorePositionHelper(windowPositionSettingKey, appSettings);
            }
            window.Show();
            return window;
        }

        public string ShowSelectFolderDialog(string initialDirectory)
        {
            // Picks a folder through the file dialog: the folder of the file name typed or chosen.
            var dialog = new SaveFileDialog { InitialDirectory = initialDirectory, FileName = "folder", CheckPathExists = true };
            // The preset name lets the user accept after just navigating; only the directory is
            // kept, so C:\Data\folder gives C:\Data.
            return dialog.ShowDialog() == true ? System.IO.Path.GetDirectoryName(dialog.FileName) : null;
        }

        public T CreateWindow<T>(CommonViewModelBase viewModel = null, Window owner = null) where T : Window
        {
            // T needs a public parameterless constructor, else this throws.
            var window = Activator.CreateInstance<T>();
            if (viewModel != null)
            {
                // Without a view model, the DataContext stays as the window's constructor left it.
                window.DataContext = viewModel;
            }
            // WPF throws when a window is made its own owner.
            if (owner != null && owner != window)
            {
                window.Owner = owner;
            }
            return window;
        }

        public void CloseWindow(Window window)
        {
            // A null window is ignored.
            window?.Close();
        }
    }
}
