// Stand-in for the video management server's client SDK (Dranetia.Serenity): SaveBookmarkResultType.
namespace Dranetia.Serenity.Interfaces
{
    public enum SaveBookmarkResultType
    {
        BookmarkDoesNotExist,
        Confirm,
        DeleteLocksFailed,
        Failure,
        IncompleteMediaClipResults,
        LockDeleteFailed,
        LockFailed,
        LockNotSupportedPleaseUnlock,
        None,
        NotAuthorized,
        OperationNotSupported,
        PermissionDenied,
        RequestNotProcessable,
        SaveFailed,
        Saved,
        Success,
        TransactionInProgress,
        UnableToLockAudioOtherUser,
        UnknownFailure
    }
}
