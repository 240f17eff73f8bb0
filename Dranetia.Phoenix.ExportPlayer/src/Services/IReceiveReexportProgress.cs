namespace Dranetia.Phoenix.ExportPlayer.Services
{
    /// <summary>
    /// Interface to receive progress updates from a <see cref="IReexportService"/>
    /// </summary>
    public interface IReceiveReexportProgress
    {
        /// <summary>
        /// Called when a re-export of a clip is started
        /// </summary>
        void OnReexportStarted( string inputClipName, string outputClipName, int clipIndex );


        /// <summary>
        /// Clip progress is changed
        /// </summary>
        /// <param name="percentComplete">A number between 0 and 100</param>
        void ReexportProgressChanged( double percentComplete );

        /// <summary>
        /// The re-export of a clip is complete, if there is no errors
        /// Progress should be set to 100% before calling this method
        /// </summary>
        void ReexportCompleted();

        /// <summary>
        /// An error has occurred for the clip being processed
        /// </summary>
        void OnReexportError( string errorMessage, bool hasNextClip, bool anySuccessful );

        void ShowSlowExportWarning();
    }
}
