// Stand-in for the video management server's client SDK (Dranetia.Serenity): SaveBookmarkResultType.
namespace Dranetia.Serenity.Interfaces
{
    /// <summary>
    /// Outcome of saving, locking or deleting a bookmark; None until there is one. The bookmark
    /// manager reports a save as Saved, which is Success.
    /// </summary>
    public enum SaveBookmarkResultType
    {
        None,
        BookmarkDoesNotExist,
        Confirm,
        DeleteLocksFailed,
        Failure,
        IncompleteMediaClipResults,
        LockDeleteFailed,
        LockFailed,
        LockNotSupportedPleaseUnlock,
        NotAuthorized,
        OperationNotSupported,
        PermissionDenied,
        RequestNotProcessable,
        SaveFailed,
        Success,
        TransactionInProgress,
        UnableToLockAudioOtherUser,
        UnknownFailure,
        Saved = Success
    }
}
