namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Receives what the engine reports of an export (a transcode to a file).
    /// </summary>
    public interface IReceiveExportMessages
    {
        void OnOut();

        void OnEndOfStream();

        void OnError(string errorMessage);
    }
}
