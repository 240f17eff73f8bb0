/*
 * Provides a keyboard-driven overlay where the user types a number, confirms it as a monitor with
 * M, and then confirms a cell on that monitor with C. The view model checks each step. Show opens
 * or updates the overlay from the key that triggered it, and Hide removes the background and
 * clears the entry. The text box key handlers drive MonitorSelect, CellSelect and the backspace
 * logic. MonitorNumber, CellNumber, the text box and monitorNumberLabel together hold the entry
 * state: a confirmed number leaves the text box and appears in the label, and backspacing on an
 * empty box moves the last confirmed number back into it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class CellCallUpDialog : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The duration of the opacity animation for the background in milliseconds.
        /// </summary>
        private const int FADE_DURATION_IN_MILLISECONDS = 500;

        /// <summary>
        /// The opacity of the background.
        /// </summary>
        private const double BACKGROUND_OPACITY = 0.65;

        /// <summary>
        /// Defaults to CameraCallUp; Show replaces it with the mode its caller passes.
        /// </summary>
        public static readonly DependencyProperty CallUpModeProperty =
            DependencyProperty.Register(
                nameof(CallUpMode),
                typeof(CallUpDialogMode),
                typeof(CellCallUpDialog),
                new FrameworkPropertyMetadata(CallUpDialogMode.CameraCallUp));
        public CallUpDialogMode CallUpMode
        {
            get { return (CallUpDialogMode) GetValue(CallUpModeProperty); }
            set { SetValue(CallUpModeProperty, value); }
        }

        /// <summary>
        /// Last monitor number accepted by MonitorSelect; empty while none is confirmed. Its setter
        /// raises PropertyChanged, while CellNumber raises none.
        /// </summary>
        private string _monitorNumber;

        public string MonitorNumber
        {
            get => _monitorNumber;
            set
            {
                _monitorNumber = value;
                OnPropertyChanged(nameof(MonitorNumber));
            }
        }

        /// <summary>
        /// Cell number accepted by CellSelect for the current MonitorNumber; reset by Show,
        /// MonitorSelect and the backspace step-back.
        /// </summary>
        public string CellNumber { get; set; }

        /// <summary>
        /// Null when DataContext does not implement ICallUpDialogViewModel; MonitorSelect and
        /// CellSelect then do nothing.
        /// </summary>
        public ICallUpDialogViewModel ViewModel => DataContext as ICallUpDialogViewModel;
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Maps both the top-row digit keys and the numeric keypad keys to the same values 0 to 9,
        /// so either row can open the dialog with its digit.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<Key, int> NumericKeys =
            new System.Collections.Generic.Dictionary<Key, int>()
        {
            { Key.D0, 0},
            { Key.D1, 1 },
            { Key.D2, 2 },
            { Key.D3, 3 },
            { Key.D4, 4 },
            { Key.D5, 5 },
            { Key.D6, 6 },
            { Key.D7, 7 },
            { Key.D8, 8 },
            { Key.D9, 9 },
            { Key.NumPad0, 0},
            { Key.NumPad1, 1 },
            { Key.NumPad2, 2 },
            { Key.NumPad3, 3 },
            { Key.NumPad4, 4 },
            { Key.NumPad5, 5 },
            { Key.NumPad6, 6 },
            { Key.NumPad7, 7 },
            { Key.NumPad8, 8 },
            { Key.NumPad9, 9 },
        };

        public CellCallUpDialog()
        {
            InitializeComponent();

            // Starts with the overlay and the monitor label hidden and an empty entry; Show makes
            // the overlay visible.
            assignOverlay.Visibility = Visibility.Hidden;
            monitorNumberLabel.Visibility = Visibility.Hidden;
            cellCallUpNumberTextBox.Text = string.Empty;

            // PreviewKeyDown runs before the TextBox handles the key, so setting Handled here
            // keeps numpad minus, M and C from reaching it: numpad minus acts as backspace, M
            // confirms a monitor and C confirms a cell.
            cellCallUpNumberTextBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Subtract)
                {
                    BackSpace();
                    e.Handled = true;
                }
                else if (e.Key == Key.Back)
                {
                    // Back is marked handled only when an empty box gets a confirmed number moved
                    // back into it; otherwise the TextBox performs its own deletion.
                    HandleBackspaceIfMonitorOrCellSelected(e);
                }
                else if (e.Key == Key.M)
                {
                    MonitorSelect();
                    e.Handled = true;
                }
                else if (e.Key == Key.C)
                {
                    CellSelect();
                    e.Handled = true;
                }
            };
            // Filters typed characters so only digits get into the box.
            cellCallUpNumberTextBox.PreviewTextInput += OnPreviewTextInput;

            CancelCommand = new RelayCommand(ExecuteCancelCommand);
        }

        /// <summary>
        /// Hides the overlay, then asks the view model to update its refresh rate.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Hide();
            this.ViewModel.UpdateRefreshRate();
        }

        /// <summary>
        /// Needs a confirmed MonitorNumber, a non-empty entry and a view model; otherwise nothing
        /// happens. Example: with monitor 12 confirmed and 3 typed, it awaits MonitorExists(12, 3);
        /// on true the label shows both numbers, CellNumber becomes "3" and the box is cleared.
        /// </summary>
        public void CellSelect()
        {
            DispatchHelper.DispatchIfNeeded(
               Dispatcher,
               async () =>
               {
                   if (!string.IsNullOrEmpty(MonitorNumber) && !string.IsNullOrEmpty(cellCallUpNumberTextBox.Text) && this.ViewModel != null)
                   {
                       var monitorNum = 0;
                       // The && chain short-circuits, so MonitorExists is awaited only when both
                       // texts parse; an entry too large for int fails TryParse and gets the same
                       // warning as an unknown cell.
                       var validMonitorNum = int.TryParse(cellCallUpNumberTextBox.Text, out var cellNum);
                       validMonitorNum = validMonitorNum && int.TryParse(MonitorNumber, out monitorNum);
                       validMonitorNum = validMonitorNum && await this.ViewModel.MonitorExists(monitorNum, cellNum);

                       if (!validMonitorNum)
                       {
                           ShowWarningMessage(string.Format(PhoenixStrings.MonitorCellDoesNotExistError, MonitorNumber, cellCallUpNumberTextBox.Text));
                       }
                       else
                       {
                           monitorNumberLabel.Text = string.Format(
                               PhoenixStrings.SharedDisplayMonitorAndCell,
                               MonitorNumber,
                               cellCallUpNumberTextBox.Text);
                           CellNumber = cellCallUpNumberTextBox.Text;
                           cellCallUpNumberTextBox.Clear();
                           monitorNumberLabel.Visibility = Visibility.Visible;
                       }
                   }
               });
        }

        /// <summary>
        /// Treats the current entry as a monitor number, which must parse, exist and be editable
        /// according to the view model. Any earlier cell choice and the label text are dropped
        /// before the checks, so a failed check hides the label while MonitorNumber keeps its
        /// previous value.
        /// </summary>
        public void MonitorSelect()
        {
            DispatchHelper.DispatchIfNeeded(
                Dispatcher,
                async () =>
            {
                if (!string.IsNullOrEmpty(cellCallUpNumberTextBox.Text) && this.ViewModel != null)
                {
                    CellNumber = string.Empty;
                    monitorNumberLabel.Text = string.Empty;

                    var validMonitorNum = int.TryParse(cellCallUpNumberTextBox.Text, out var monitorNumberInt);

                    validMonitorNum = validMonitorNum && await this.ViewModel.MonitorExists(monitorNumberInt);

                    if (!validMonitorNum)
                    {
                        monitorNumberLabel.Visibility = Visibility.Hidden;
                        ShowWarningMessage(string.Format(PhoenixStrings.MonitorDoesNotExistError, cellCallUpNumberTextBox.Text));
                    }
                    else if (!await this.ViewModel.CanEditMonitor(monitorNumberInt))
                    {
                        monitorNumberLabel.Visibility = Visibility.Hidden;
                        ShowWarningMessage(string.Format(PhoenixStrings.CameraCallupNoMonitorPermissionWarning));
                    }
                    else
                    {
                        monitorNumberLabel.Text = string.Format(
                            PhoenixStrings.SharedDisplayMonitor,
                            cellCallUpNumberTextBox.Text);
                        MonitorNumber = cellCallUpNumberTextBox.Text;
                        cellCallUpNumberTextBox.Clear();
                        monitorNumberLabel.Visibility = Visibility.Visible;
                    }
                }
            });
        }

        /// <summary>
        /// Returns the digit for a digit key, or null for any other key, which Show turns into an
        /// empty string.
        /// </summary>
        private int? ResolveNumericKey(Key key)
        {
            if (NumericKeys.ContainsKey(key))
            {
                return NumericKeys[key];
            }

            return null;
        }

        // Add a bool to remember if callUpDialog is showing **Useful when mouse is on video and inputDevices are used
        public bool IsShowing { get; private set; }

        /// <summary>
        /// Resets the confirmed numbers and the camera combo box on every call, then picks one of
        /// four cases. A hidden overlay opens with the key's digit. A visible warning has the entry
        /// replaced by that digit. Numpad minus deletes before the caret. Otherwise the digit is
        /// inserted at the caret. Example: pressing 5 while the overlay is closed opens it showing
        /// 5.
        /// </summary>
        public void Show(Key triggerKey, CallUpDialogMode callUpMode)
        {
            IsShowing = true;
            MonitorNumber = string.Empty;
            CellNumber = string.Empty;
            duplicateNumberComboBox.FilterText = string.Empty;
            duplicateNumberComboBox.SelectedItem = null;

            if (callUpMode != CallUpMode)
            {
                CallUpMode = callUpMode;
            }

            var text = ResolveNumericKey(triggerKey);
            var textString = text != null ? text.Value.ToString() : string.Empty;

            if (!assignOverlay.IsVisible)
            {
                ShowAssignOverlay(textString);
            }
            else if (warningMessage.IsVisible)
            {
                SetText(textString);
            }
            else if (triggerKey == Key.Subtract)
            {
                BackSpace();
            }
            else
            {
                InsertText(textString);
            }

            SetFocusOnTextBox();

            // Binds the combo box ItemsSource anew to CallUpCameras on the DataContext each time
            // the dialog is shown.
            var binding = new System.Windows.Data.Binding("CallUpCameras");
            duplicateNumberComboBox.SetBinding(ItemsControl.ItemsSourceProperty, binding);
        }

        /// <summary>
        /// Focuses the box at once and again from a dispatcher call at Input priority. That call
        /// runs after pending render and loaded work, so focus still lands in the box once a newly
        /// shown overlay has been laid out.
        /// </summary>
        private void SetFocusOnTextBox()
        {
            Keyboard.Focus(cellCallUpNumberTextBox);
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new 
                Action(() => { Keyboard.Focus(cellCallUpNumberTextBox); }
            ));
        }

        /// <summary>
        /// IsShowing is cleared even when the overlay is already hidden; the rest runs only for a
        /// visible overlay.
        /// </summary>
        public void Hide()
        {
            IsShowing = false;
            if (!assignOverlay.IsVisible)
            {
                return;
            }

            HideWarningMessage();

            // A zero duration sets the background straight to transparent instead of animating it.
            FadeVisibilityAnimationHelper.FadeFromTo(
                backgroundBorder,
                BACKGROUND_OPACITY,
                0.0,
                0,
                false);

            assignOverlay.Visibility = Visibility.Hidden;
            OnPropertyChanged(nameof(IsCellCallUpOverlayVisible));

            // Only the text and label contents are cleared here; Show resets MonitorNumber and
            // CellNumber on the next opening.
            cellCallUpNumberTextBox.Text = string.Empty;
            monitorNumberLabel.Text = string.Empty;
            duplicateNumberComboBox.FilterText = string.Empty;
            duplicateNumberComboBox.SelectedItem = null;
        }

        /// <summary>
        /// Being computed from assignOverlay.IsVisible, it has no notifying setter, so Hide and
        /// ShowAssignOverlay raise PropertyChanged for this name after changing the overlay.
        /// </summary>
        public bool IsCellCallUpOverlayVisible
        {
            get
            {
                return assignOverlay.IsVisible;
            }
        }

        /// <summary>
        /// Selects the whole entry so the next typed digit replaces the rejected number;
        /// OnPreviewTextInput then hides the warning.
        /// </summary>
        public void ShowWarningMessage(string msg)
        {
            warningMessageTextBlock.Text = msg;
            warningMessage.Visibility = Visibility.Visible;
            Keyboard.Focus(cellCallUpNumberTextBox);
            cellCallUpNumberTextBox.SelectAll();
        }

        /// <summary>
        /// Runs the step-back first, then deletes the character before the caret. Example: with
        /// monitor 12 and cell 3 confirmed and an empty box, numpad minus restores 3 with the caret
        /// at 1 and then deletes it, leaving an empty box and only monitor 12. The Back key in the
        /// same state only restores 3.
        /// </summary>
        public void BackSpace()
        {
            DispatchHelper.DispatchIfNeeded(
                Dispatcher,
                () =>
            {
                HandleBackspaceIfMonitorOrCellSelected();

                var currentPosition = cellCallUpNumberTextBox.CaretIndex;

                // Nothing is deleted when the caret is at the start, which includes an empty box.
                if (currentPosition <= 0)
                {
                    return;
                }

                currentPosition--;

                cellCallUpNumberTextBox.Text = cellCallUpNumberTextBox.Text.Remove(currentPosition, 1);
                cellCallUpNumberTextBox.CaretIndex = currentPosition;
            });
        }

        /// <summary>
        /// Steps back one confirmation when the box is empty. A confirmed cell returns to the box
        /// and the label reverts to the monitor alone; failing that, a confirmed monitor returns
        /// and the label is hidden. The caret moves to the end of the restored text, and the event
        /// is marked handled only when something was restored.
        /// </summary>
        private void HandleBackspaceIfMonitorOrCellSelected(KeyEventArgs e = null)
        {
            if (!string.IsNullOrEmpty(CellNumber) && string.IsNullOrEmpty(cellCallUpNumberTextBox.Text))
            {
                cellCallUpNumberTextBox.Text = CellNumber;
                CellNumber = string.Empty;
                monitorNumberLabel.Text = string.Format(
                    PhoenixStrings.SharedDisplayMonitor,
                    MonitorNumber);
                cellCallUpNumberTextBox.CaretIndex = cellCallUpNumberTextBox.Text.Length;
                if (e != null)
                {
                    e.Handled = true;
                }
            }
            else if (!string.IsNullOrEmpty(MonitorNumber) && string.IsNullOrEmpty(cellCallUpNumberTextBox.Text))
            {
                cellCallUpNumberTextBox.Text = MonitorNumber;
                MonitorNumber = string.Empty;
                monitorNumberLabel.Text = string.Empty;
                monitorNumberLabel.Visibility = Visibility.Hidden;
                cellCallUpNumberTextBox.CaretIndex = cellCallUpNumberTextBox.Text.Length;
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

        private void HideWarningMessage()
        {
            warningMessage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Inserts at the caret and moves the caret one place on, matching the single digit Show
        /// passes in.
        /// </summary>
        private void InsertText(string text)
        {
            var caretIndex = cellCallUpNumberTextBox.CaretIndex;
            cellCallUpNumberTextBox.Text = cellCallUpNumberTextBox.Text.Insert(caretIndex, text);
            cellCallUpNumberTextBox.CaretIndex = caretIndex + 1;
        }

        /// <summary>
        /// Blocks the input unless every character is a digit; an empty string passes the check but
        /// does not hide the warning.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.All(char.IsDigit);
            if (!e.Handled && e.Text.Length > 0)
            {
                // If the user is trying to enter text that is okay, then hide the warning message
                HideWarningMessage();
            }
        }

        /// <summary>
        /// Replaces the whole entry, puts the caret at the end and clears any warning.
        /// </summary>
        private void SetText(string text)
        {
            cellCallUpNumberTextBox.Text = text;
            cellCallUpNumberTextBox.CaretIndex = text.Length;
            HideWarningMessage();
        }

        /// <summary>
        /// Fills the entry, makes the overlay visible and fades the background from transparent to
        /// 0.65 opacity. The fade lasts 500 ms when the text is empty, and is immediate when a
        /// digit opened the dialog.
        /// </summary>
        private void ShowAssignOverlay(string text)
        {
            var hasText = string.IsNullOrEmpty(text);
            SetText(text);

            // Returns without starting the fade again when the overlay is already visible.
            if (assignOverlay.IsVisible)
            {
                return;
            }

            assignOverlay.Visibility = Visibility.Visible;

            FadeVisibilityAnimationHelper.FadeFromTo(
                backgroundBorder,
                0.0,
                BACKGROUND_OPACITY,
                hasText ? FADE_DURATION_IN_MILLISECONDS : 0,
                false);
            OnPropertyChanged(nameof(IsCellCallUpOverlayVisible));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; used for MonitorNumber and
        /// IsCellCallUpOverlayVisible.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
