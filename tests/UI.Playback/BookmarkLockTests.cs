using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    public class BookmarkLockTests
    {
        /// <summary>
        /// A fixed UTC time, so the expected ranges depend on neither the clock nor the time zone.
        /// </summary>
        private static readonly DateTime BookmarkTime = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void LockingANewBookmark_LocksTenSecondsEachSideAndValidates()
        {
            // Locking with no range given yields a range from 10 seconds before the bookmark time
            // to 10 seconds after.
            var lockModel = new BookmarkLockModel(BookmarkTime) { IsLocked = true };

            Assert.Equal(BookmarkTime.AddSeconds(-10), lockModel.TimeRange.Start);
            Assert.Equal(BookmarkTime.AddSeconds(10), lockModel.TimeRange.End);
            Assert.Null(BookmarkValidation.ValidateLock(lockModel));
        }

        [Fact]
        public void LockRangeEndingBeforeItStarts_IsRejected()
        {
            // Starts one minute after the bookmark time and ends one minute before it.
            var backwards = new DateTimeRangeNullable(BookmarkTime.AddMinutes(1), BookmarkTime.AddMinutes(-1));
            var lockModel = new BookmarkLockModel(BookmarkTime) { IsLocked = true, TimeRange = backwards };

            // The range check and the whole-lock check give the same message for a backwards
            // range.
            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockRangeMessage, BookmarkValidation.ValidateLockRange(backwards).ErrorMessage);
            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockRangeMessage, BookmarkValidation.ValidateLock(lockModel).ErrorMessage);
            // Having no range at all passes the range check.
            Assert.Null(BookmarkValidation.ValidateLockRange(null));
        }

        [Fact]
        public void LockRangeThatMissesTheBookmarkTime_IsRejectedAtTheFailingEnd()
        {
            // Starts one second after the bookmark time, so the start check fails.
            var late = new BookmarkLockModel(BookmarkTime)
            {
                IsLocked = true,
                TimeRange = new DateTimeRangeNullable(BookmarkTime.AddSeconds(1), BookmarkTime.AddMinutes(1)),
            };
            // Ends one second before the bookmark time, so the end check fails.
            var early = new BookmarkLockModel(BookmarkTime)
            {
                IsLocked = true,
                TimeRange = new DateTimeRangeNullable(BookmarkTime.AddMinutes(-1), BookmarkTime.AddSeconds(-1)),
            };
            // Not locked, so even a backwards range is not checked.
            var unlocked = new BookmarkLockModel(BookmarkTime)
            {
                TimeRange = new DateTimeRangeNullable(BookmarkTime.AddMinutes(1), BookmarkTime.AddMinutes(-1)),
            };

            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockStartTimeMessage, BookmarkValidation.ValidateLock(late).ErrorMessage);
            Assert.Equal(PhoenixStrings.AddBookmarkInvalidLockEndTimeMessage, BookmarkValidation.ValidateLock(early).ErrorMessage);
            Assert.Null(BookmarkValidation.ValidateLock(unlocked));
        }

        /// <summary>
        /// The in-memory system's unlocked public bookmark "Delivery" (bm-1) is locked through the bookmark manager. A
        /// bookmark's model holds a WPF image, which Mono cannot load, so this runs where WPF is installed.
        /// </summary>
        [WpfFact]
        public async Task AnUnlockedBookmarkOfTheSystem_IsLockedThroughTheBookmarkManager()
        {
            var session = await StandInSession.SignIn();
            var bookmark = await session.SerSystem.BookmarkManager.GetBookmarkAsync("bm-1");
            var model = new BookmarkModel(bookmark, null);
            model.Lock.IsLocked = true;
            try
            {
                Assert.Equal(SaveBookmarkResultType.Saved, await new BookmarkManager(session, null, new Messenger()).EditBookmarkAsync(model));
                // Checked on the bookmark object fetched before the edit.
                Assert.True(bookmark.Lock.Enabled);
            }
            finally
            {
                // The in-memory system is shared, so bm-1 is unlocked again for later tests.
                bookmark.Lock.Enabled = false;
            }
        }
    }
}
