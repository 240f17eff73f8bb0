using System;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Picks a time range: a start and an end <see cref="DranetiaDateTimePanel"/>, the end never before the start.
    /// </summary>
    public class DranetiaDateTimeRangePanel : StackPanel
    {
        /// <summary>
        /// Both ends default to DateTime.MinValue.
        /// </summary>
        public static readonly DependencyProperty StartDateTimeProperty = DependencyProperty.Register(
            "StartDateTime", typeof(DateTime), typeof(DranetiaDateTimeRangePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStartChanged));

        public static readonly DependencyProperty EndDateTimeProperty = DependencyProperty.Register(
            "EndDateTime", typeof(DateTime), typeof(DranetiaDateTimeRangePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEndChanged));

        private readonly DranetiaDateTimePanel _startPanel = new DranetiaDateTimePanel();
        private readonly DranetiaDateTimePanel _endPanel = new DranetiaDateTimePanel();

        public DranetiaDateTimeRangePanel()
        {
            Orientation = Orientation.Horizontal;
            Children.Add(_startPanel);
            Children.Add(_endPanel);
            // Setting StartDateTime writes the same value back into _startPanel. Because it is
            // unchanged, no event fires and the loop stops.
            _startPanel.SelectedDateTimeChanged += (s, e) => StartDateTime = e.DateTime;
            _endPanel.SelectedDateTimeChanged += (s, e) => EndDateTime = e.DateTime;
        }

        public DateTime StartDateTime
        {
            get { return (DateTime)GetValue(StartDateTimeProperty); }
            set { SetValue(StartDateTimeProperty, value); }
        }

        public DateTime EndDateTime
        {
            get { return (DateTime)GetValue(EndDateTimeProperty); }
            set { SetValue(EndDateTimeProperty, value); }
        }

        private static void OnStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (DranetiaDateTimeRangePanel)d;
            panel._startPanel.SelectedDateTime = (DateTime)e.NewValue;
            // The start becomes the end panel's Minimum. If the end value is clamped up to it,
            // that change comes back to EndDateTime through the end panel's event.
            panel._endPanel.Minimum = (DateTime)e.NewValue;
        }

        private static void OnEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (DranetiaDateTimeRangePanel)d;
            // The end panel clamps the value to no earlier than the start. Only a change of the
            // panel's own value is reported back.
            panel._endPanel.SelectedDateTime = (DateTime)e.NewValue;
        }
    }
}
