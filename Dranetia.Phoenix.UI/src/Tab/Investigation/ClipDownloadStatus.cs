/*
 * Outcomes of a clip download: pending, success, and two kinds of failure.
 */
namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    internal enum ClipDownloadStatus
    {
        Pending,
        Success,
        Failure,
        FailureNotRecording
    }
}
