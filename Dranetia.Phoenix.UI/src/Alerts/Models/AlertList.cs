/*
 * A keyed observable collection of alerts, keyed by each alert's GetKey. On every collection
 * change it recomputes three counts: alerts that need and can take acknowledgement, all other
 * alerts, and alerts that show a popup banner. Each count raises a change notification only when
 * its value actually differs.
 */
using System.Collections.Specialized;
using Dranetia.Phoenix.Common.Collections;

namespace Dranetia.Phoenix.UI.Alerts.Models
{
    public class AlertList : ObservableKeyedList<string, IAlert>
    {
        public AlertList()
            : base(a => a.GetKey())
        {
            CollectionChanged += AlertList_CollectionChanged;
        }

        /// <summary>
        /// Together with NoAckNeededCount this adds up to the number of non-null alerts in the
        /// list.
        /// </summary>
        private int _ackNeededCount;
        public int AckNeededCount
        {
            get => _ackNeededCount;
            private set
            {
                if (_ackNeededCount != value)
                {
                    _ackNeededCount = value;
                    NotifyPropertyChanged(nameof(AckNeededCount));
                }
            }
        }

        private int _noAckNeededCount;
        public int NoAckNeededCount
        {
            get => _noAckNeededCount;
            private set
            {
                if (_noAckNeededCount != value)
                {
                    _noAckNeededCount = value;
                    NotifyPropertyChanged(nameof(NoAckNeededCount));
                }
            }
        }

        private int _popupBannerCount;
        public int PopupBannerCount
        {
            get => _popupBannerCount;
            private set
            {
                if (_popupBannerCount != value)
                {
                    _popupBannerCount = value;
                    NotifyPropertyChanged(nameof(PopupBannerCount));
                }
            }
        }

        private void AlertList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAlertCounts();
        }

        /// <summary>
        /// Rescans the whole list on every change. Null entries are skipped and counted nowhere. An
        /// alert that needs acknowledgement but is not acknowledgeable counts as no-ack. Popup is
        /// counted separately, so one alert can appear in two counts. Example: alert A needs ack,
        /// is acknowledgeable and has a banner; B needs ack but is not acknowledgeable; C needs
        /// neither. That gives ack 1, noAck 2, popup 1.
        /// </summary>
        private void UpdateAlertCounts()
        {
            int ackCount = 0;
            int noAckCount = 0;
            int popupCount = 0;
            for (int i = 0; i < Count; i++)
            {
                if (i >= Count)
                {
                    continue;
                    //Can get here if we were in the middle of a bulk clear so index might no longer be valid
                }
                IAlert alert = this[i];
                if(alert==null)
                    continue;

                if (alert.NeedsAcknowledgement&&alert.Acknowledgeable)
                {
                    ackCount++;
                }
                else
                {
                    noAckCount++;
                }

                if (alert.PopupBanner)
                {
                    popupCount++;
                }
            }

            // The counts are assigned only after the loop, so listeners see the final totals and
            // never partial ones.
            AckNeededCount = ackCount;
            NoAckNeededCount = noAckCount;
            PopupBannerCount = popupCount;
        }
    }
}
