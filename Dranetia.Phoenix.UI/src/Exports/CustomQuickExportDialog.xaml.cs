using System;
using System.ComponentModel;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Asks for the time range of a quick export; the range picked goes to the view model's TimeRange.
    /// </summary>
    public partial class CustomQuickExportDialog : HighVisibilityDialog
    {
        public CustomQuickExportDialog()
        {
            InitializeComponent();

            // One handler serves both ends of the range, so a change to either end rebuilds the
            // whole range from both current picker values.
            EventHandler rangeChanged = (s, e) => UpdateTimeRange();
            DependencyPropertyDescriptor.FromProperty(DranetiaDateTimeRangePanel.StartDateTimeProperty, typeof(DranetiaDateTimeRangePicker))
                .AddValueChanged(timeRangePicker, rangeChanged);
            DependencyPropertyDescriptor.FromProperty(DranetiaDateTimeRangePanel.EndDateTimeProperty, typeof(DranetiaDateTimeRangePicker))
                .AddValueChanged(timeRangePicker, rangeChanged);
        }

        private void UpdateTimeRange()
        {
            // While DataContext is not this view model, changes are dropped and TimeRange keeps
            // its last value.
            if (DataContext is CustomQuickExportDialogViewModel viewModel)
            {
                // ToUniversalTime treats a value of Unspecified kind as local time.
                viewModel.TimeRange = new DateTimeRangeNullable(timeRangePicker.StartDateTime.ToUniversalTime(), timeRangePicker.EndDateTime.ToUniversalTime());
            }
        }
    }
}
