/*
 * A message that names a cell by its parent tab view model and index, plus three optional values
 * (data source id, time and speed), each paired with an IsSet flag. Assigning a value, even null,
 * turns its flag on, and no shown code turns it off again. This lets a consumer tell a field that
 * was never assigned from one that was explicitly cleared to null.
 */
using System;

using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Messages
{
    public class UpdateMonitorCellMessage : MessageBase
    {
        public ICellParentTabViewModel TabViewModel { get; }
        public int Index { get; }

        private string _dataSourceid;

        public bool DataSourceIdIsSet { get; private set; }

        public UpdateMonitorCellMessage(
           ICellParentTabViewModel tabViewModel,
           int index)
        {
            TabViewModel = tabViewModel;
            Index = index;
        }

        public string DataSourceId
        {
            get
            {
                return _dataSourceid;
            }
            set
            {
                _dataSourceid = value;
                DataSourceIdIsSet = true;
            }
        }

        private DateTime? _time;

        public bool TimeIsSet { get; private set; }

        public DateTime? Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
                // Example: a new message with only Speed = 1.5 assigned has SpeedIsSet true, while
                // TimeIsSet and DataSourceIdIsSet stay false.
                TimeIsSet = true;
            }
        }

        private double? _speed;

        public bool SpeedIsSet { get; private set; }

        public double? Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
                SpeedIsSet = true;
            }
        }
    }
}
