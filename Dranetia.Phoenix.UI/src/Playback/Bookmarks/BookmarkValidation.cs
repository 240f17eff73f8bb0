/*
 * Static checks for bookmark lock input, each returning ValidationResult.Success or a result
 * carrying a localized message.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using System.ComponentModel.DataAnnotations;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public class BookmarkValidation
    {
        /// <summary>
        /// A missing range passes. Only a range that is present but not IsValid fails.
        /// </summary>
        public static ValidationResult ValidateLockRange(DateTimeRangeNullable lockRange)
        {
            if (lockRange == null)
            {
                return ValidationResult.Success;
            }

            if (!lockRange.IsValid)
            {
                return new ValidationResult(PhoenixStrings.AddBookmarkInvalidLockRangeMessage);
            }
            return ValidationResult.Success;
        }

        /// <summary>
        /// A null or unlocked model always passes. For a locked one, the checks run in order and
        /// only the first failure is reported: range missing or invalid, start after the bookmark
        /// time, end before it. For example, a bookmark at 12:00 with a range of 12:01 to 12:05
        /// fails on the start.
        /// </summary>
        public static ValidationResult ValidateLock(BookmarkLockModel lockModel)
        {
            ValidationResult result = ValidationResult.Success;
            if (lockModel?.IsLocked == true)
            {
                if (lockModel.TimeRange == null || !lockModel.TimeRange.IsValid)
                {
                    result = new ValidationResult(PhoenixStrings.AddBookmarkInvalidLockRangeMessage);
                }
                else if (lockModel.TimeRange.Start > lockModel.BookmarkTime)
                {
                    result = new ValidationResult(PhoenixStrings.AddBookmarkInvalidLockStartTimeMessage);
                }
                else if (lockModel.TimeRange.End < lockModel.BookmarkTime)
                {
                    result = new ValidationResult(PhoenixStrings.AddBookmarkInvalidLockEndTimeMessage);
                }
            }

            // ValidationResult.Success is null, so only failures are logged.
            if (result != null)
            {
                Log.Debug(result.ErrorMessage);
            }
            return result;
        }

    }
}
