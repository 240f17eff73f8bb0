using System;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    public class BookmarkLockTests
    {
        private static readonly DateTime BookmarkTime = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void LockingANewBookmark_LocksTenSecondsEachSideAndValidates()
        {
            var lockModel = new BookmarkLockModel(BookmarkTime) { IsLocked = true };

            Assert.Equal(BookmarkTime.AddSeconds(-10), lockModel.TimeRange.Start);
            Assert.Equal(BookmarkTime.AddSeconds(10), lockModel.TimeRange.End);
            Assert.Null(BookmarkValidation.ValidateLock(lockModel));
        }

        [Fact]
        public void LockRangeEndingBeforeItStarts_IsRejected()
        {
            var backwards = new DateTimeRangeNullable(BookmarkTime.AddMinutes(1), BookmarkTime.AddMinutes(-1));
            var lockModel = new BookmarkLockModel(BookmarkTime) { IsLocked = true, TimeRange = backwards };

            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockRangeMessage, BookmarkValidation.ValidateLockRange(backwards).ErrorMessage);
            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockRangeMessage, BookmarkValidation.ValidateLock(lockModel).ErrorMessage);
            Assert.Null(BookmarkValidation.ValidateLockRange(null));
        }

        [Fact]
        public void LockRangeThatMissesTheBookmarkTime_IsRejectedAtTheFailingEnd()
        {
            var late = new BookmarkLockModel(BookmarkTime)
            {
                IsLocked = true,
                TimeRange = new DateTimeRangeNullable(BookmarkTime.AddSeconds(1), BookmarkTime.AddMinutes(1)),
            };
            var early = new BookmarkLockModel(BookmarkTime)
            {
                IsLocked = true,
                TimeRange = new DateTimeRangeNullable(BookmarkTime.AddMinutes(-1), BookmarkTime.AddSeconds(-1)),
            };
            var unlocked = new BookmarkLockModel(BookmarkTime)
            {
                TimeRange = new DateTimeRangeNullable(BookmarkTime.AddMinutes(1), BookmarkTime.AddMinutes(-1)),
            };

            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockStartTimeMessage, BookmarkValidation.ValidateLock(late).ErrorMessage);
            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockEndTimeMessage, BookmarkValidation.ValidateLock(early).ErrorMessage);
            Assert.Null(BookmarkValidation.ValidateLock(unlocked));
        }
    }
}
