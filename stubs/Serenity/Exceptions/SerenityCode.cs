// Stand-in for the video management server's client SDK (Dranetia.Serenity): the error codes a system answers with.
namespace Dranetia.Serenity.Exceptions
{
    public enum SerenityCode
    {
        None,
        Connection,
        DeviceIpAddressConflict,
        HttpError,
        InvalidInput,
        LiveIsDown,
        Locked,
        LockedToWaiting,
        MaxPresetExceeded,
        NotAuthorized,
        NotFound,
        PtzActionUnauthorized,
        PtzCameraBusyByOperator,
        PtzCommandDroppedByCameraBusy,
        PtzLocked,
        PtzOperationFailedInternal,
        PtzOverrideRequired,
        PtzRequiredResourceUnavailableUnswappedActionNotAllowed,
        PtzUnauthorized,
        ReplacePassword,
        RequireOverride,
        SerenityPasswordExpired,
        Unauthorized,
        Unlicensed,
        UserCannotLoginPasswordNeedsReset
    }
}
