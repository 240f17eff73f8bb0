using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// A date range picker's state: the range being edited and the range last set (applied).
    /// </summary>
    public class DateTimeRangePickerViewModel : ObservableObject
    {
        private DateTimeRangeNullable _editRange = new DateTimeRangeNullable(null, null);
        private DateTimeRangeNullable _setRange = new DateTimeRangeNullable(null, null);

        public DateTimeRangeNullable EditRange
        {
            get => _editRange;
            set => Set(ref _editRange, value);
        }

        public DateTimeRangeNullable SetRange
        {
            get => _setRange;
            set => Set(ref _setRange, value);
        }
    }
}
