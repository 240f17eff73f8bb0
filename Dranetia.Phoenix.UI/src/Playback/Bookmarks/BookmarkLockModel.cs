/*
 * Tracks whether one bookmark is locked and over what time range, comparing the edited values
 * against an optional Serenity lock to tell whether anything changed. The constructor takes
 * IsLocked from the lock and computes the range once. Later edits to IsLocked or TimeRange also
 * raise change notice for IsDirty. Clone copies the edited values onto a new instance that shares
 * the same lock.
 */
using System;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public class BookmarkLockModel : SeObservableObject, IEquatable<BookmarkLockModel>, ICloneable
    {
        /// <summary>
        /// Half-width of the default range: a bookmark at 12:00:00 gets 11:59:50 to 12:00:10. It is
        /// static and not readonly, so a change applies to every instance built afterwards.
        /// </summary>
        public static TimeSpan DEFAULT_LOCK_BUFFER = TimeSpan.FromSeconds(10.0);

        private readonly ISerBookmarkLock _serenityLock;
        private DateTime _bookmarkTime;

        // timerange applied to lock. this is not the timerange of the lock (which should be the default range.)
        private DateTimeRangeNullable _timeRange;
        private bool _isLocked;

        public BookmarkLockModel(DateTime bookmarkTime, ISerBookmarkLock serenityLock = null)
        {
            _bookmarkTime = bookmarkTime;
            _serenityLock = serenityLock;

            _isLocked = serenityLock?.Enabled ?? false;
            UpdateTimeRange();
        }

        public DateTime BookmarkTime
        {
            get => _bookmarkTime;
            private set => Set(ref _bookmarkTime, value);
        }

        public DateTimeRangeNullable TimeRange
        {
            get => _timeRange;
            set
            {
                if (Set(ref _timeRange, value))
                {
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }

        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                if (Set(ref _isLocked, value))
                {
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }

        public bool WasLocked => _serenityLock?.Enabled ?? false;

        public bool IsLockable => (_serenityLock as IModifiableResource)?.CanEdit ?? false;

        /// <summary>
        /// Is false whenever there is no editable lock, because IsLockable is false for a null
        /// lock. Otherwise it is true when the enabled flag differs, or when either range end,
        /// written as a Serenity UTC string, differs from the lock's stored string.
        /// </summary>
        public bool IsDirty =>
            IsLockable && (_serenityLock == null || _serenityLock.Enabled != IsLocked
                || _serenityLock.StartTime != TimeRange?.Start?.ToSerenityUTCString()
                || _serenityLock.EndTime != TimeRange?.End?.ToSerenityUTCString());

        /// <summary>
        /// Starts from the bookmark time plus or minus the buffer. MinValue and MaxValue are left
        /// unshifted so the arithmetic cannot go out of range. When a lock exists, its parsed start
        /// and end strings replace these defaults.
        /// </summary>
        private void UpdateTimeRange()
        {
            // lock the time by default
            DateTime start = _bookmarkTime == DateTime.MinValue ? DateTime.MinValue : _bookmarkTime.Subtract(DEFAULT_LOCK_BUFFER);
            DateTime end = _bookmarkTime == DateTime.MaxValue ? DateTime.MaxValue : _bookmarkTime.Add(DEFAULT_LOCK_BUFFER);
            if (_serenityLock != null) // override this if we're in serenity.
            {
                // A failed TryParse sets its value to DateTime.MinValue. If StartTime fails,
                // EndTime is not parsed, and end keeps its default.
                if (!DateTime.TryParse(_serenityLock.StartTime, out start)
                    || !DateTime.TryParse(_serenityLock.EndTime, out end))
                {
                    Log.Debug($"Failed to parse Serenity value{nameof(_serenityLock.StartTime)}=\"{_serenityLock.StartTime}\" {nameof(_serenityLock.EndTime)}=\"{_serenityLock.EndTime}\"");
                }
            }

            // ensure that timerange is always based on UTC
            TimeRange = new DateTimeRangeNullable(start.ToUniversalTime(), end.ToUniversalTime());
        }

        public object Clone()
        {
            // The constructor recomputes the range from the lock. The initializer then overwrites
            // it, and IsLocked, with this instance's edits.
            return new BookmarkLockModel(_bookmarkTime, _serenityLock)
            {
                IsLocked = IsLocked,
                TimeRange = TimeRange
            };
        }

        public bool Equals(BookmarkLockModel that)
        {
            // Compares edit state rather than the lock object itself. Including IsDirty makes
            // copies differ when only one of them differs from its lock.
            return _bookmarkTime == that._bookmarkTime &&
                IsLocked == that.IsLocked &&
                IsLockable == that.IsLockable &&
                (TimeRange?.Equals(that.TimeRange) ?? that.TimeRange == null) &&
                IsDirty == that.IsDirty;
        }

        public override string ToString()
        {
            return $"{(IsLocked ? "Locked" : "Unlocked")} ({TimeRange})";
        }
    }
}
