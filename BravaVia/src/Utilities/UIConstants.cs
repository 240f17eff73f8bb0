namespace BravaVia.Utilities
{
    /// <summary>
    /// Holds constants specific to the user interface.
    /// </summary>
    public class UIConstants
    {
        #region Web Link Constants
        /// <summary>
        /// The URL for IXMERIA Documentation
        /// </summary>
        public const string DOCUMENTATION_LINK = "https://www.vendor.example/products/video-management-solution-videoxpert/videoxpert-enterprise/";

        /// <summary>
        /// The URL for Dranetia Web Page
        /// </summary>
        public const string DRANETIA_WEBSITE_LINK = "https://www.vendor.example/";

        /// <summary>
        /// The URL for Dranetia Support Web Page
        /// </summary>
        public const string DRANETIA_SUPPORT_WEBSITE_LINK = "https://www.vendor.example/support";
        #endregion

        #region MessageBoxDialog Constants

        /// <summary>
        /// Positive text, like a Yes statement.
        /// </summary>
        public const string BUTTON_TEXT_YES = "Exit";

        /// <summary>
        /// Abort button text
        /// </summary>
        public const string BUTTON_TEXT_ABORT = "Abort";
     
        /// <summary>
        /// Ignore button text
        /// </summary>
        public const string BUTTON_TEXT_IGNORE = "Ignore";

        /// <summary>
        /// Negative text, like a No statement.
        /// </summary>
        public const string BUTTON_TEXT_NO = "Cancel";

        /// <summary>
        /// Positive text, like a OK statement.
        /// </summary>
        public const string BUTTON_TEXT_OK = "OK";

        /// <summary>
        /// Prefix for lines this installer writes to the Burn engine log, so they stand out among
        /// the engine's own messages.
        /// </summary>
        public const string LOG_TEXT = "[CustomIXMERIA]: ";

        /// <summary>
        /// width of the Custom info dialog retry button
        /// </summary>
        public const int RETRY_BUTTON_WIDTH = 75;

        /// <summary>
        /// Constant to indicate that VxOpsCenter processes found.
        /// </summary>
        public const int TWO_INSTANCES_RUNNING = 2;

        #region MessageBox Constants

        /// <summary>
        /// Constant to indicate the duration in milli seconds to auto close the message box.
        /// </summary>
        public const double AUTOCLOSE_MSG_DURATION_IN_MS = 3000.0;
        #endregion

        #endregion
    }
}
