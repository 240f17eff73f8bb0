/*
 * Code-behind for an export clip item whose start and end date-time panels sit in popups tied to
 * two toggle buttons. Each time a popup opens, its panel's Maximum is reset to the current UTC
 * time, and Return or Escape inside a popup unchecks the matching button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Interaction logic for ExportClipItemView.xaml
    /// </summary>
    public partial class ExportClipItemView : UserControl
    {
        #region Construction and Destruction
        public ExportClipItemView()
        {
            InitializeComponent();
        }
        #endregion Construction and Destruction

        #region Methods
        /// <summary>
        /// Return and Escape are treated alike. The sender's Tag, "Start" or "End", picks the
        /// button to uncheck. Any other Tag, or a sender that is not a FrameworkElement, leaves the
        /// key unhandled so it keeps routing.
        /// </summary>
        private void DateTimePopup_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                case Key.Escape:
                    FrameworkElement element = sender as FrameworkElement;
                    if (element != null)
                    {
                        if (Equals(element.Tag, "Start"))
                        {
                            startPopupButton.IsChecked = false;
                            e.Handled = true;
                        }
                        else if (Equals(element.Tag, "End"))
                        {
                            endPopupButton.IsChecked = false;
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Maximum is refreshed on every opening rather than fixed once, so it matches the
        /// future-time check in TrimmedClipModel.Validate.
        /// </summary>
        private void StartDateTimePopup_PopupOpened(object sender, EventArgs e)
        {
            // Set the maximum DateTime to now.
            this.startDateTimePanel.Maximum = DateTime.UtcNow;
        }

        private void EndDateTimePopup_PopupOpened(object sender, EventArgs e)
        {
            // Set the maximum DateTime to now.
            this.endDateTimePanel.Maximum = DateTime.UtcNow;
        }
        #endregion Methods
    }
}
