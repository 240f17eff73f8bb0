using System.Globalization;
using System.Resources;

namespace Dranetia.Phoenix.Common.Resources
{
    /// <summary>
    /// The program's user-visible strings (PhoenixStrings.resx), one property a string.
    /// </summary>
    public class PhoenixStrings
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Dranetia.Phoenix.Common.Resources.PhoenixStrings", typeof(PhoenixStrings).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string AbbrevMillisecondsFormat => ResourceManager.GetString("AbbrevMillisecondsFormat", Culture);

        public static string AbortButton => ResourceManager.GetString("AbortButton", Culture);

        public static string AboutWindowCopyright => ResourceManager.GetString("AboutWindowCopyright", Culture);

        public static string AboutWindowProductLine => ResourceManager.GetString("AboutWindowProductLine", Culture);

        public static string AboutWindowProductName => ResourceManager.GetString("AboutWindowProductName", Culture);

        public static string AcceptButtonText => ResourceManager.GetString("AcceptButtonText", Culture);

        public static string AcceptIncomingDataSourceText => ResourceManager.GetString("AcceptIncomingDataSourceText", Culture);

        public static string AcceptIncomingDataSourceTitle => ResourceManager.GetString("AcceptIncomingDataSourceTitle", Culture);

        public static string AcceptIncomingTabText => ResourceManager.GetString("AcceptIncomingTabText", Culture);

        public static string AcceptIncomingTabTitle => ResourceManager.GetString("AcceptIncomingTabTitle", Culture);

        public static string AcceptIncomingTabsText => ResourceManager.GetString("AcceptIncomingTabsText", Culture);

        public static string AcceptIncomingTabsTitle => ResourceManager.GetString("AcceptIncomingTabsTitle", Culture);

        public static string AcceptIncomingWorkspaceText => ResourceManager.GetString("AcceptIncomingWorkspaceText", Culture);

        public static string AcceptIncomingWorkspaceTitle => ResourceManager.GetString("AcceptIncomingWorkspaceTitle", Culture);

        public static string AcknowledgableAlertsBannerWindowTitle => ResourceManager.GetString("AcknowledgableAlertsBannerWindowTitle", Culture);

        public static string AcknowledgeAllAlertsDialogText => ResourceManager.GetString("AcknowledgeAllAlertsDialogText", Culture);

        public static string AcknowledgeAllAlertsDialogTitle => ResourceManager.GetString("AcknowledgeAllAlertsDialogTitle", Culture);

        public static string ActivateDigitalPTZModeTooltip => ResourceManager.GetString("ActivateDigitalPTZModeTooltip", Culture);

        public static string ActivatePTZModeTooltip => ResourceManager.GetString("ActivatePTZModeTooltip", Culture);

        public static string ActivateRelayText => ResourceManager.GetString("ActivateRelayText", Culture);

        public static string AddBookmarkInvalidDescriptionMessage => ResourceManager.GetString("AddBookmarkInvalidDescriptionMessage", Culture);

        public static string AddBookmarkInvalidLockEndTimeMessage => ResourceManager.GetString("AddBookmarkInvalidLockEndTimeMessage", Culture);

        public static string AddBookmarkInvalidLockRangeMessage => ResourceManager.GetString("AddBookmarkInvalidLockRangeMessage", Culture);

        public static string AddBookmarkInvalidLockStartTimeMessage => ResourceManager.GetString("AddBookmarkInvalidLockStartTimeMessage", Culture);

        public static string AddBookmarkInvalidNameMessage => ResourceManager.GetString("AddBookmarkInvalidNameMessage", Culture);

        public static string AddNewClipDialogDescription => ResourceManager.GetString("AddNewClipDialogDescription", Culture);

        public static string AddNewClipDialogFailedDescription => ResourceManager.GetString("AddNewClipDialogFailedDescription", Culture);

        public static string AddNewClipDialogFailedHeader => ResourceManager.GetString("AddNewClipDialogFailedHeader", Culture);

        public static string AddNewClipDialogFailedNotRecordingDescription => ResourceManager.GetString("AddNewClipDialogFailedNotRecordingDescription", Culture);

        public static string AddNewClipDialogHeader => ResourceManager.GetString("AddNewClipDialogHeader", Culture);

        public static string AddNewClipDialogSuccessDescription => ResourceManager.GetString("AddNewClipDialogSuccessDescription", Culture);

        public static string AddNewClipDialogSuccessHeader => ResourceManager.GetString("AddNewClipDialogSuccessHeader", Culture);

        public static string AddPresetNameMaximumLength => ResourceManager.GetString("AddPresetNameMaximumLength", Culture);

        public static string AddPresetText => ResourceManager.GetString("AddPresetText", Culture);

        public static string AddPresetWindowIndexLabel => ResourceManager.GetString("AddPresetWindowIndexLabel", Culture);

        public static string AddPresetWindowNameLabel => ResourceManager.GetString("AddPresetWindowNameLabel", Culture);

        public static string AdvancedAnalyticOverlaysContextMenuHeader => ResourceManager.GetString("AdvancedAnalyticOverlaysContextMenuHeader", Culture);

        public static string AggregatedText => ResourceManager.GetString("AggregatedText", Culture);

        public static string AlarmSequenceTabIconTooltip => ResourceManager.GetString("AlarmSequenceTabIconTooltip", Culture);

        public static string AllFilterText => ResourceManager.GetString("AllFilterText", Culture);

        public static string AllRecordedItem => ResourceManager.GetString("AllRecordedItem", Culture);

        public static string AllSitesFilter => ResourceManager.GetString("AllSitesFilter", Culture);

        public static string AllTabModesLabel => ResourceManager.GetString("AllTabModesLabel", Culture);

        public static string AllViewsLabel => ResourceManager.GetString("AllViewsLabel", Culture);

        public static string AltKeyText => ResourceManager.GetString("AltKeyText", Culture);

        public static string AnalyticsOverlayContextMenuHeader => ResourceManager.GetString("AnalyticsOverlayContextMenuHeader", Culture);

        public static string AnalyticsOverlayDrawingDataButton => ResourceManager.GetString("AnalyticsOverlayDrawingDataButton", Culture);

        public static string AnalyticsOverlaySimpleMotionButton => ResourceManager.GetString("AnalyticsOverlaySimpleMotionButton", Culture);

        public static string AnyFilterText => ResourceManager.GetString("AnyFilterText", Culture);

        public static string AppAlreadyRunningDialogMessage => ResourceManager.GetString("AppAlreadyRunningDialogMessage", Culture);

        public static string AppExitingUnexpectedlyDialogMessage => ResourceManager.GetString("AppExitingUnexpectedlyDialogMessage", Culture);

        public static string AppExitingUnexpectedlyDialogTitle => ResourceManager.GetString("AppExitingUnexpectedlyDialogTitle", Culture);

        public static string AvailableFromCameraItem => ResourceManager.GetString("AvailableFromCameraItem", Culture);

        public static string BadCharsInFolderTagNameWarningText => ResourceManager.GetString("BadCharsInFolderTagNameWarningText", Culture);

        public static string BlankFolderTagWarningText => ResourceManager.GetString("BlankFolderTagWarningText", Culture);

        public static string BookmarkAudioLockNotProcessable => ResourceManager.GetString("BookmarkAudioLockNotProcessable", Culture);

        public static string BookmarkDeleteFailedMessage => ResourceManager.GetString("BookmarkDeleteFailedMessage", Culture);

        public static string BookmarkDeleteLockAudioFailed => ResourceManager.GetString("BookmarkDeleteLockAudioFailed", Culture);

        public static string BookmarkDeletePromptMessage => ResourceManager.GetString("BookmarkDeletePromptMessage", Culture);

        public static string BookmarkListFilterHint => ResourceManager.GetString("BookmarkListFilterHint", Culture);

        public static string BookmarkLockAudioFailed => ResourceManager.GetString("BookmarkLockAudioFailed", Culture);

        public static string BookmarkLockNotProcessable => ResourceManager.GetString("BookmarkLockNotProcessable", Culture);

        public static string BookmarkLockNotSupported => ResourceManager.GetString("BookmarkLockNotSupported", Culture);

        public static string BookmarkSaveFailedMessage => ResourceManager.GetString("BookmarkSaveFailedMessage", Culture);

        public static string BookmarkSaveFailedNoClips => ResourceManager.GetString("BookmarkSaveFailedNoClips", Culture);

        public static string BookmarkSaveFailedNoPermission => ResourceManager.GetString("BookmarkSaveFailedNoPermission", Culture);

        public static string BookmarkSourceNotFound => ResourceManager.GetString("BookmarkSourceNotFound", Culture);

        public static string BrowseButton => ResourceManager.GetString("BrowseButton", Culture);

        public static string CameraCallupNoMonitorPermissionWarning => ResourceManager.GetString("CameraCallupNoMonitorPermissionWarning", Culture);

        public static string CameraFromAggregatedSiteTooltip => ResourceManager.GetString("CameraFromAggregatedSiteTooltip", Culture);

        public static string CameraNameToolTipTextFormat => ResourceManager.GetString("CameraNameToolTipTextFormat", Culture);

        public static string CameraNotAddedToFolderTagMultiError => ResourceManager.GetString("CameraNotAddedToFolderTagMultiError", Culture);

        public static string CameraStorageFilter => ResourceManager.GetString("CameraStorageFilter", Culture);

        public static string CancelButton => ResourceManager.GetString("CancelButton", Culture);

        public static string CancelConfirmationText => ResourceManager.GetString("CancelConfirmationText", Culture);

        public static string CancelConfirmationTitle => ResourceManager.GetString("CancelConfirmationTitle", Culture);

        public static string CancelDownloadingExportConfirmationMessage => ResourceManager.GetString("CancelDownloadingExportConfirmationMessage", Culture);

        public static string CancelExportConfirmationMessage => ResourceManager.GetString("CancelExportConfirmationMessage", Culture);

        public static string CancelPreparingExportConfirmationMessage => ResourceManager.GetString("CancelPreparingExportConfirmationMessage", Culture);

        public static string CannotCloseExportArchiveWindowContent => ResourceManager.GetString("CannotCloseExportArchiveWindowContent", Culture);

        public static string CannotCloseExportArchiveWindowTitle => ResourceManager.GetString("CannotCloseExportArchiveWindowTitle", Culture);

        public static string CannotSaveSharedSystemConfigurationMessage => ResourceManager.GetString("CannotSaveSharedSystemConfigurationMessage", Culture);

        public static string CannotStartExportNoClipsAvailable => ResourceManager.GetString("CannotStartExportNoClipsAvailable", Culture);

        public static string CannotStartExportNoClipsSelected => ResourceManager.GetString("CannotStartExportNoClipsSelected", Culture);

        public static string CantJumpToTheFuture => ResourceManager.GetString("CantJumpToTheFuture", Culture);

        public static string CeilingContextMenuHeader => ResourceManager.GetString("CeilingContextMenuHeader", Culture);

        public static string CellCallUpTriggerPresetDisabledToolTip => ResourceManager.GetString("CellCallUpTriggerPresetDisabledToolTip", Culture);

        public static string CellCallUpTriggerPresetToolTip => ResourceManager.GetString("CellCallUpTriggerPresetToolTip", Culture);

        public static string CenterOnMap => ResourceManager.GetString("CenterOnMap", Culture);

        public static string ClearTagsButton => ResourceManager.GetString("ClearTagsButton", Culture);

        public static string ClearTagsConfirmationMessage => ResourceManager.GetString("ClearTagsConfirmationMessage", Culture);

        public static string ClearTagsConfirmationMessageSomeIgnored => ResourceManager.GetString("ClearTagsConfirmationMessageSomeIgnored", Culture);

        public static string ClearTagsFeedbackMessage => ResourceManager.GetString("ClearTagsFeedbackMessage", Culture);

        public static string ClipResolutionDisplayStringFormat => ResourceManager.GetString("ClipResolutionDisplayStringFormat", Culture);

        public static string CloseAllStreamsInSelectedTabWarningText => ResourceManager.GetString("CloseAllStreamsInSelectedTabWarningText", Culture);

        public static string CloseAllStreamsInSelectedTabWarningTitle => ResourceManager.GetString("CloseAllStreamsInSelectedTabWarningTitle", Culture);

        public static string CloseButton => ResourceManager.GetString("CloseButton", Culture);

        public static string CloseOpenWindowsButtonTitle => ResourceManager.GetString("CloseOpenWindowsButtonTitle", Culture);

        public static string CollabTabSavePrivateCopyDialogText => ResourceManager.GetString("CollabTabSavePrivateCopyDialogText", Culture);

        public static string CollabTabSavePrivateCopyDialogTitle => ResourceManager.GetString("CollabTabSavePrivateCopyDialogTitle", Culture);

        public static string CollabTabTooltip => ResourceManager.GetString("CollabTabTooltip", Culture);

        public static string CollapseAlertsBannerWindowButtonTooltip => ResourceManager.GetString("CollapseAlertsBannerWindowButtonTooltip", Culture);

        public static string ConfigNotCompleteConfirmExitMessage => ResourceManager.GetString("ConfigNotCompleteConfirmExitMessage", Culture);

        public static string ConfigurationFileSaveFailedMessage => ResourceManager.GetString("ConfigurationFileSaveFailedMessage", Culture);

        public static string ConfigureWorkstationLoginOptionText => ResourceManager.GetString("ConfigureWorkstationLoginOptionText", Culture);

        public static string ConnectingToDecoders => ResourceManager.GetString("ConnectingToDecoders", Culture);

        public static string ConnectionErrorWarningLabel => ResourceManager.GetString("ConnectionErrorWarningLabel", Culture);

        public static string ConnectionLostDialogText => ResourceManager.GetString("ConnectionLostDialogText", Culture);

        public static string ConnectionLostDialogTitle => ResourceManager.GetString("ConnectionLostDialogTitle", Culture);

        public static string ConnectionReestalishedDialogText => ResourceManager.GetString("ConnectionReestalishedDialogText", Culture);

        public static string ConnectionReestalishedDialogTitle => ResourceManager.GetString("ConnectionReestalishedDialogTitle", Culture);

        public static string ConnectionTestFailedTitle => ResourceManager.GetString("ConnectionTestFailedTitle", Culture);

        public static string ConnectionTestNtpFailedMessage => ResourceManager.GetString("ConnectionTestNtpFailedMessage", Culture);

        public static string ConnectionTestServerFailedMessage => ResourceManager.GetString("ConnectionTestServerFailedMessage", Culture);

        public static string CopyOf => ResourceManager.GetString("CopyOf", Culture);

        public static string CtrlKeyText => ResourceManager.GetString("CtrlKeyText", Culture);

        public static string CurrentInvestigationTabText => ResourceManager.GetString("CurrentInvestigationTabText", Culture);

        public static string CurrentMonitorConfigurationText => ResourceManager.GetString("CurrentMonitorConfigurationText", Culture);

        public static string CurrentTabText => ResourceManager.GetString("CurrentTabText", Culture);

        public static string CustomFieldExistingNameError => ResourceManager.GetString("CustomFieldExistingNameError", Culture);

        public static string CustomFieldNameInvalidInputError => ResourceManager.GetString("CustomFieldNameInvalidInputError", Culture);

        public static string DataSourceFolderViewHeader => ResourceManager.GetString("DataSourceFolderViewHeader", Culture);

        public static string DataSourceInfoSerialUnknownLabel => ResourceManager.GetString("DataSourceInfoSerialUnknownLabel", Culture);

        public static string DataSourceListViewHeader => ResourceManager.GetString("DataSourceListViewHeader", Culture);

        public static string DataSourceNotAvailable => ResourceManager.GetString("DataSourceNotAvailable", Culture);

        public static string DataSourceNotExist => ResourceManager.GetString("DataSourceNotExist", Culture);

        public static string DataSourceNotFound => ResourceManager.GetString("DataSourceNotFound", Culture);

        public static string DeactivateDigitalPTZModeTooltip => ResourceManager.GetString("DeactivateDigitalPTZModeTooltip", Culture);

        public static string DeactivatePTZModeTooltip => ResourceManager.GetString("DeactivatePTZModeTooltip", Culture);

        public static string DeactivateRelayText => ResourceManager.GetString("DeactivateRelayText", Culture);

        public static string DecoderApiVersionError => ResourceManager.GetString("DecoderApiVersionError", Culture);

        public static string DecoderConnectedSuccessfully => ResourceManager.GetString("DecoderConnectedSuccessfully", Culture);

        public static string DecoderOutOfDiskSpace => ResourceManager.GetString("DecoderOutOfDiskSpace", Culture);

        public static string DecoderProblemConnecting => ResourceManager.GetString("DecoderProblemConnecting", Culture);

        public static string DecoderProgressDialogText => ResourceManager.GetString("DecoderProgressDialogText", Culture);

        public static string DecoderProgressDialogTitle => ResourceManager.GetString("DecoderProgressDialogTitle", Culture);

        public static string DecoderResolutionMismatchDialogTitle => ResourceManager.GetString("DecoderResolutionMismatchDialogTitle", Culture);

        public static string DecoderResolutionMismatchErrorLine => ResourceManager.GetString("DecoderResolutionMismatchErrorLine", Culture);

        public static string DecoderResolutionMismatchErrorMessage => ResourceManager.GetString("DecoderResolutionMismatchErrorMessage", Culture);

        public static string DecoderUnknownError => ResourceManager.GetString("DecoderUnknownError", Culture);

        public static string DecoderUpdateErrorDialogTitle => ResourceManager.GetString("DecoderUpdateErrorDialogTitle", Culture);

        public static string DefaultRecordedFootageItem => ResourceManager.GetString("DefaultRecordedFootageItem", Culture);

        public static string DeleteAllChangesButtonLabel => ResourceManager.GetString("DeleteAllChangesButtonLabel", Culture);

        public static string DeleteAllFailedExportsConfirmationMessage => ResourceManager.GetString("DeleteAllFailedExportsConfirmationMessage", Culture);

        public static string DeleteBookmarksConfirmationMessage => ResourceManager.GetString("DeleteBookmarksConfirmationMessage", Culture);

        public static string DeleteBookmarksConfirmationTitle => ResourceManager.GetString("DeleteBookmarksConfirmationTitle", Culture);

        public static string DeleteBookmarksErrorMessage => ResourceManager.GetString("DeleteBookmarksErrorMessage", Culture);

        public static string DeleteBookmarksFailedMessage => ResourceManager.GetString("DeleteBookmarksFailedMessage", Culture);

        public static string DeleteBookmarksNotAuthorizedMessage => ResourceManager.GetString("DeleteBookmarksNotAuthorizedMessage", Culture);

        public static string DeleteButtonText => ResourceManager.GetString("DeleteButtonText", Culture);

        public static string DeleteCustomFieldDialogMessage => ResourceManager.GetString("DeleteCustomFieldDialogMessage", Culture);

        public static string DeleteCustomFieldDialogTitle => ResourceManager.GetString("DeleteCustomFieldDialogTitle", Culture);

        public static string DeleteExportConfirmationMessage => ResourceManager.GetString("DeleteExportConfirmationMessage", Culture);

        public static string DeleteExportPermanentlyButton => ResourceManager.GetString("DeleteExportPermanentlyButton", Culture);

        public static string DeleteExportPermanentlyConfirmationMessage => ResourceManager.GetString("DeleteExportPermanentlyConfirmationMessage", Culture);

        public static string DeleteSelectedExportsConfirmationMessage => ResourceManager.GetString("DeleteSelectedExportsConfirmationMessage", Culture);

        public static string DeleteSelectedExportsPermanentlyConfirmationMessage => ResourceManager.GetString("DeleteSelectedExportsPermanentlyConfirmationMessage", Culture);

        public static string DeleteSiteTitle => ResourceManager.GetString("DeleteSiteTitle", Culture);

        public static string DeleteTabConfirmationDescription => ResourceManager.GetString("DeleteTabConfirmationDescription", Culture);

        public static string DeleteTabConfirmationHeader => ResourceManager.GetString("DeleteTabConfirmationHeader", Culture);

        public static string DenyButtontext => ResourceManager.GetString("DenyButtontext", Culture);

        public static string DestinationStatusAccepted => ResourceManager.GetString("DestinationStatusAccepted", Culture);

        public static string DestinationStatusDenied => ResourceManager.GetString("DestinationStatusDenied", Culture);

        public static string DestinationStatusDisplayed => ResourceManager.GetString("DestinationStatusDisplayed", Culture);

        public static string DestinationStatusError => ResourceManager.GetString("DestinationStatusError", Culture);

        public static string DestinationStatusOffline => ResourceManager.GetString("DestinationStatusOffline", Culture);

        public static string DestinationStatusPendingAcceptance => ResourceManager.GetString("DestinationStatusPendingAcceptance", Culture);

        public static string DestinationStatusPendingDisplay => ResourceManager.GetString("DestinationStatusPendingDisplay", Culture);

        public static string DestinationStatusTimeout => ResourceManager.GetString("DestinationStatusTimeout", Culture);

        public static string DeviceErrorText => ResourceManager.GetString("DeviceErrorText", Culture);

        public static string DiagnosticsContextMenuHeader => ResourceManager.GetString("DiagnosticsContextMenuHeader", Culture);

        public static string DigitalPtzCommandFailed => ResourceManager.GetString("DigitalPtzCommandFailed", Culture);

        public static string DismissAllAlertsDialogText => ResourceManager.GetString("DismissAllAlertsDialogText", Culture);

        public static string DismissAllAlertsDialogTitle => ResourceManager.GetString("DismissAllAlertsDialogTitle", Culture);

        public static string DismissButton => ResourceManager.GetString("DismissButton", Culture);

        public static string DismissableAlertsBannerWindowTitle => ResourceManager.GetString("DismissableAlertsBannerWindowTitle", Culture);

        public static string DoNotSaveLabel => ResourceManager.GetString("DoNotSaveLabel", Culture);

        public static string DoNotShowThisWarningAgainLabel => ResourceManager.GetString("DoNotShowThisWarningAgainLabel", Culture);

        public static string DontDeleteExportButton => ResourceManager.GetString("DontDeleteExportButton", Culture);

        public static string DownloadButtonContent => ResourceManager.GetString("DownloadButtonContent", Culture);

        public static string DownloadExportWithPlayerButtonContent => ResourceManager.GetString("DownloadExportWithPlayerButtonContent", Culture);

        public static string DownloadedFromCameraItem => ResourceManager.GetString("DownloadedFromCameraItem", Culture);

        public static string DuplicateFolderTagWarningText => ResourceManager.GetString("DuplicateFolderTagWarningText", Culture);

        public static string DuplicateMonitorNumberText => ResourceManager.GetString("DuplicateMonitorNumberText", Culture);

        public static string DuplicateMonitorNumberTitle => ResourceManager.GetString("DuplicateMonitorNumberTitle", Culture);

        public static string DuplicateSystemNameInfoText => ResourceManager.GetString("DuplicateSystemNameInfoText", Culture);

        public static string EditSourceMenu => ResourceManager.GetString("EditSourceMenu", Culture);

        public static string EditSourceSaveErrorMessage => ResourceManager.GetString("EditSourceSaveErrorMessage", Culture);

        public static string EmptyTagList => ResourceManager.GetString("EmptyTagList", Culture);

        public static string EntityTooLargeSaveFailedText => ResourceManager.GetString("EntityTooLargeSaveFailedText", Culture);

        public static string EntityTooLargeSaveFailedTitle => ResourceManager.GetString("EntityTooLargeSaveFailedTitle", Culture);

        public static string ErrorLabel => ResourceManager.GetString("ErrorLabel", Culture);

        public static string EventViewerItemDetailsDeviceTypeLabel => ResourceManager.GetString("EventViewerItemDetailsDeviceTypeLabel", Culture);

        public static string EventViewerItemDetailsIPLabel => ResourceManager.GetString("EventViewerItemDetailsIPLabel", Culture);

        public static string EventViewerItemDetailsNameLabel => ResourceManager.GetString("EventViewerItemDetailsNameLabel", Culture);

        public static string EventViewerItemDetailsUserNameLabel => ResourceManager.GetString("EventViewerItemDetailsUserNameLabel", Culture);

        public static string EventViewerNotFoundDialogText => ResourceManager.GetString("EventViewerNotFoundDialogText", Culture);

        public static string EventViewerNotFoundDialogTitle => ResourceManager.GetString("EventViewerNotFoundDialogTitle", Culture);

        public static string ExitButton => ResourceManager.GetString("ExitButton", Culture);

        public static string ExitRequiredText => ResourceManager.GetString("ExitRequiredText", Culture);

        public static string ExitRequiredTitle => ResourceManager.GetString("ExitRequiredTitle", Culture);

        public static string ExitVideoExpertTitle => ResourceManager.GetString("ExitVideoExpertTitle", Culture);

        public static string ExpandAlertsBannerWindowButtonTooltip => ResourceManager.GetString("ExpandAlertsBannerWindowButtonTooltip", Culture);

        public static string ExpirationImplicationsMessageEval => ResourceManager.GetString("ExpirationImplicationsMessageEval", Culture);

        public static string ExpirationImplicationsMessageFeature => ResourceManager.GetString("ExpirationImplicationsMessageFeature", Culture);

        public static string ExpirationImplicationsMessageSup => ResourceManager.GetString("ExpirationImplicationsMessageSup", Culture);

        public static string ExpirationImplicationsMessageSupMsa => ResourceManager.GetString("ExpirationImplicationsMessageSupMsa", Culture);

        public static string ExpirationWarningMessageEval => ResourceManager.GetString("ExpirationWarningMessageEval", Culture);

        public static string ExpirationWarningMessageFeature => ResourceManager.GetString("ExpirationWarningMessageFeature", Culture);

        public static string ExpirationWarningMessageSup => ResourceManager.GetString("ExpirationWarningMessageSup", Culture);

        public static string ExpirationWarningMessageSupMsa => ResourceManager.GetString("ExpirationWarningMessageSupMsa", Culture);
        public static string SupLicenseDescription => ResourceManager.GetString("SupLicenseDescription", Culture);

        public static string ExportArchiveFilterHint => ResourceManager.GetString("ExportArchiveFilterHint", Culture);

        public static string ExportClipFolderInUseErrorMessage => ResourceManager.GetString("ExportClipFolderInUseErrorMessage", Culture);

        public static string ExportConfirmPasswordNotMatchWarningLabel => ResourceManager.GetString("ExportConfirmPasswordNotMatchWarningLabel", Culture);

        public static string ExportDeleteFailed => ResourceManager.GetString("ExportDeleteFailed", Culture);

        public static string ExportDownloadAbortedMessage => ResourceManager.GetString("ExportDownloadAbortedMessage", Culture);

        public static string ExportDownloadFailMessage => ResourceManager.GetString("ExportDownloadFailMessage", Culture);

        public static string ExportDownloadFailed => ResourceManager.GetString("ExportDownloadFailed", Culture);

        public static string ExportFailedDataUnretrievable => ResourceManager.GetString("ExportFailedDataUnretrievable", Culture);

        public static string ExportFailedInPreparation => ResourceManager.GetString("ExportFailedInPreparation", Culture);

        public static string ExportFailedPlayerInUse => ResourceManager.GetString("ExportFailedPlayerInUse", Culture);

        public static string ExportFailedPlayerUnavailable => ResourceManager.GetString("ExportFailedPlayerUnavailable", Culture);

        public static string ExportFailedTempStorageFull => ResourceManager.GetString("ExportFailedTempStorageFull", Culture);

        public static string ExportFailedToLoad => ResourceManager.GetString("ExportFailedToLoad", Culture);

        public static string ExportFileDirectoryNotFoundDialogText => ResourceManager.GetString("ExportFileDirectoryNotFoundDialogText", Culture);

        public static string ExportFileDirectoryNotFoundDialogTitle => ResourceManager.GetString("ExportFileDirectoryNotFoundDialogTitle", Culture);

        public static string ExportLocationFailureMessage => ResourceManager.GetString("ExportLocationFailureMessage", Culture);

        public static string ExportLowDiskSpaceMessage => ResourceManager.GetString("ExportLowDiskSpaceMessage", Culture);

        public static string ExportNotFound => ResourceManager.GetString("ExportNotFound", Culture);

        public static string ExportOwnerIsMeText => ResourceManager.GetString("ExportOwnerIsMeText", Culture);

        public static string ExportPlayerAlreadyRunningDialogMessage => ResourceManager.GetString("ExportPlayerAlreadyRunningDialogMessage", Culture);

        public static string ExportPlayerAppTitle => ResourceManager.GetString("ExportPlayerAppTitle", Culture);

        public static string ExportPlayerErrorLoadingFileDialogMessage => ResourceManager.GetString("ExportPlayerErrorLoadingFileDialogMessage", Culture);

        public static string ExportPlayerErrorLoadingFileDialogTitle => ResourceManager.GetString("ExportPlayerErrorLoadingFileDialogTitle", Culture);

        public static string ExportPlayerFileNotFoundDialogMessage => ResourceManager.GetString("ExportPlayerFileNotFoundDialogMessage", Culture);

        public static string ExportPlayerFileNotFoundDialogTitle => ResourceManager.GetString("ExportPlayerFileNotFoundDialogTitle", Culture);

        public static string ExportPlayerInUseErrorMessage => ResourceManager.GetString("ExportPlayerInUseErrorMessage", Culture);

        public static string ExportPlayerInvalidFileFormatDialogMessage => ResourceManager.GetString("ExportPlayerInvalidFileFormatDialogMessage", Culture);

        public static string ExportPlayerInvalidFileFormatDialogTitle => ResourceManager.GetString("ExportPlayerInvalidFileFormatDialogTitle", Culture);

        public static string ExportPlayerOpenFileDialogFilterText => ResourceManager.GetString("ExportPlayerOpenFileDialogFilterText", Culture);

        public static string ExportPlayerOpenFileDialogTitle => ResourceManager.GetString("ExportPlayerOpenFileDialogTitle", Culture);

        public static string ExportPlayerVideoInfoToolTip => ResourceManager.GetString("ExportPlayerVideoInfoToolTip", Culture);

        public static string ExportPlayer_AboutWindowCopyright => ResourceManager.GetString("ExportPlayer_AboutWindowCopyright", Culture);

        public static string ExportPlayer_AboutWindowProductLine => ResourceManager.GetString("ExportPlayer_AboutWindowProductLine", Culture);

        public static string ExportPlayer_AboutWindowProductName => ResourceManager.GetString("ExportPlayer_AboutWindowProductName", Culture);

        public static string ExportPlayer_SnapshotFailedText => ResourceManager.GetString("ExportPlayer_SnapshotFailedText", Culture);

        public static string ExportPlayer_SnapshotFailedTitle => ResourceManager.GetString("ExportPlayer_SnapshotFailedTitle", Culture);

        public static string ExportPlayer_ViewMenu_ViewMultipleClips => ResourceManager.GetString("ExportPlayer_ViewMenu_ViewMultipleClips", Culture);

        public static string ExportPlayer_ViewMenu_ViewSingleClips => ResourceManager.GetString("ExportPlayer_ViewMenu_ViewSingleClips", Culture);

        public static string ExportRestoreFailed => ResourceManager.GetString("ExportRestoreFailed", Culture);

        public static string ExportRetryFailedMessage => ResourceManager.GetString("ExportRetryFailedMessage", Culture);

        public static string ExportSuccessfullyStartedLabel => ResourceManager.GetString("ExportSuccessfullyStartedLabel", Culture);

        public static string ExtensionsHeader => ResourceManager.GetString("ExtensionsHeader", Culture);

        public static string FileIOErrorWrite => ResourceManager.GetString("FileIOErrorWrite", Culture);

        public static string FolderTagAddErrorText => ResourceManager.GetString("FolderTagAddErrorText", Culture);

        public static string FolderTagAddErrorTitle => ResourceManager.GetString("FolderTagAddErrorTitle", Culture);

        public static string FolderTagEditErrorText => ResourceManager.GetString("FolderTagEditErrorText", Culture);

        public static string FolderTagEditErrorTitle => ResourceManager.GetString("FolderTagEditErrorTitle", Culture);

        public static string FolderTagNameLengthErrorText => ResourceManager.GetString("FolderTagNameLengthErrorText", Culture);

        public static string FolderTagsErrorMultiTitle => ResourceManager.GetString("FolderTagsErrorMultiTitle", Culture);

        public static string FolderTagsNoClearText => ResourceManager.GetString("FolderTagsNoClearText", Culture);

        public static string ForceSavedViewAcceptanceInfoHoverText => ResourceManager.GetString("ForceSavedViewAcceptanceInfoHoverText", Culture);

        public static string FramerateDisplayStringFormat => ResourceManager.GetString("FramerateDisplayStringFormat", Culture);

        public static string Gbps => ResourceManager.GetString("Gbps", Culture);

        public static string GenericAuxCommandText => ResourceManager.GetString("GenericAuxCommandText", Culture);

        public static string GetPasswordButtonContent => ResourceManager.GetString("GetPasswordButtonContent", Culture);

        public static string GlobalProfileText => ResourceManager.GetString("GlobalProfileText", Culture);

        public static string GlobalSaveTabCheckBox => ResourceManager.GetString("GlobalSaveTabCheckBox", Culture);

        public static string GlobalSaveWorkspaceCheckBox => ResourceManager.GetString("GlobalSaveWorkspaceCheckBox", Culture);

        public static string GlobalTooltip => ResourceManager.GetString("GlobalTooltip", Culture);

        public static string GlobalViewsOnly => ResourceManager.GetString("GlobalViewsOnly", Culture);

        public static string GoBackText => ResourceManager.GetString("GoBackText", Culture);

        public static string HomePresetMenuItem => ResourceManager.GetString("HomePresetMenuItem", Culture);

        public static string HttpCommunicationErrorMessage => ResourceManager.GetString("HttpCommunicationErrorMessage", Culture);

        public static string IPTZFailed => ResourceManager.GetString("IPTZFailed", Culture);

        public static string IRIlluminatorAutoText => ResourceManager.GetString("IRIlluminatorAutoText", Culture);

        public static string IRIlluminatorOffText => ResourceManager.GetString("IRIlluminatorOffText", Culture);

        public static string IRIlluminatorOnText => ResourceManager.GetString("IRIlluminatorOnText", Culture);

        public static string IgnoreButtonContent => ResourceManager.GetString("IgnoreButtonContent", Culture);

        public static string ImportFailedToSaveToLoginManager => ResourceManager.GetString("ImportFailedToSaveToLoginManager", Culture);

        public static string ImportSiteListTitle => ResourceManager.GetString("ImportSiteListTitle", Culture);

        public static string ImportSitesOpenFileDialogFilterText => ResourceManager.GetString("ImportSitesOpenFileDialogFilterText", Culture);

        public static string ImportSitesOpenFileDialogTitle => ResourceManager.GetString("ImportSitesOpenFileDialogTitle", Culture);

        public static string IncompleteConfiguration => ResourceManager.GetString("IncompleteConfiguration", Culture);

        public static string IncompleteVxSystems => ResourceManager.GetString("IncompleteVxSystems", Culture);

        public static string IndexFieldRangeValidation => ResourceManager.GetString("IndexFieldRangeValidation", Culture);

        public static string InitialCameraNameToolTipTextFormat => ResourceManager.GetString("InitialCameraNameToolTipTextFormat", Culture);

        public static string InitialSetupLogoutMessage => ResourceManager.GetString("InitialSetupLogoutMessage", Culture);

        public static string InitialSetupLogoutTitle => ResourceManager.GetString("InitialSetupLogoutTitle", Culture);

        public static string InvalidConfigurationFileMessage => ResourceManager.GetString("InvalidConfigurationFileMessage", Culture);

        public static string InvalidConfigurationFileTitle => ResourceManager.GetString("InvalidConfigurationFileTitle", Culture);

        public static string InvalidDataTitle => ResourceManager.GetString("InvalidDataTitle", Culture);

        public static string InvalidIPAddress => ResourceManager.GetString("InvalidIPAddress", Culture);

        public static string InvalidShortcutEnteredText => ResourceManager.GetString("InvalidShortcutEnteredText", Culture);

        public static string InvalidShortcutEnteredTitle => ResourceManager.GetString("InvalidShortcutEnteredTitle", Culture);

        public static string InvalidSnapshotPathText => ResourceManager.GetString("InvalidSnapshotPathText", Culture);

        public static string InvalidStartEndTimes => ResourceManager.GetString("InvalidStartEndTimes", Culture);

        public static string InvalidWorkstationConfigurationModel => ResourceManager.GetString("InvalidWorkstationConfigurationModel", Culture);

        public static string Investigation => ResourceManager.GetString("Investigation", Culture);

        public static string InvestigationError => ResourceManager.GetString("InvestigationError", Culture);

        public static string InvestigationStatusSaved => ResourceManager.GetString("InvestigationStatusSaved", Culture);

        public static string InvestigationStatusSaving => ResourceManager.GetString("InvestigationStatusSaving", Culture);

        public static string Kbps => ResourceManager.GetString("Kbps", Culture);

        public static string KeepOpenWindowsButtonTitle => ResourceManager.GetString("KeepOpenWindowsButtonTitle", Culture);

        public static string LatencyMeasurementToolButton => ResourceManager.GetString("LatencyMeasurementToolButton", Culture);

        public static string LinkedPtzCenterOnCursorMenuItem => ResourceManager.GetString("LinkedPtzCenterOnCursorMenuItem", Culture);

        public static string ListDefaultLoadingMessage => ResourceManager.GetString("ListDefaultLoadingMessage", Culture);

        public static string LiveSequenceTabIconTooltip => ResourceManager.GetString("LiveSequenceTabIconTooltip", Culture);

        public static string LoadConfigOpenFileDialogTitle => ResourceManager.GetString("LoadConfigOpenFileDialogTitle", Culture);

        public static string LoadingApplication => ResourceManager.GetString("LoadingApplication", Culture);

        public static string LoadingSharedConfigurationMessage => ResourceManager.GetString("LoadingSharedConfigurationMessage", Culture);

        public static string LoadingText => ResourceManager.GetString("LoadingText", Culture);

        public static string LocalAdminLoginFailedDialogMessage => ResourceManager.GetString("LocalAdminLoginFailedDialogMessage", Culture);

        public static string LocalWorkstationText => ResourceManager.GetString("LocalWorkstationText", Culture);

        public static string LogOff => ResourceManager.GetString("LogOff", Culture);

        public static string LogOffRequiredText => ResourceManager.GetString("LogOffRequiredText", Culture);

        public static string LogOffRequiredTitle => ResourceManager.GetString("LogOffRequiredTitle", Culture);

        public static string LogOutPromptLabel => ResourceManager.GetString("LogOutPromptLabel", Culture);
        public static string ExitPromptLabel => ResourceManager.GetString("ExitPromptLabel", Culture);

        public static string LoginFailedTitle => ResourceManager.GetString("LoginFailedTitle", Culture);

        public static string LogsErrorText => ResourceManager.GetString("LogsErrorText", Culture);

        public static string LogsErrorTitle => ResourceManager.GetString("LogsErrorTitle", Culture);

        public static string LowDiskSpace => ResourceManager.GetString("LowDiskSpace", Culture);

        public static string MJPEGSource_PtzUnavailableMessage => ResourceManager.GetString("MJPEGSource_PtzUnavailableMessage", Culture);

        public static string MJPEGSource_SyncPlaybackMayNotBeAccurateTooltip => ResourceManager.GetString("MJPEGSource_SyncPlaybackMayNotBeAccurateTooltip", Culture);

        public static string MSALoginConnectionFailedText => ResourceManager.GetString("MSALoginConnectionFailedText", Culture);

        public static string MSALoginFailedText => ResourceManager.GetString("MSALoginFailedText", Culture);

        public static string MSALoginNoPreviousSystemText => ResourceManager.GetString("MSALoginNoPreviousSystemText", Culture);

        public static string MSALoginUnauthenticatedText => ResourceManager.GetString("MSALoginUnauthenticatedText", Culture);

        public static string MSAModeShortcutsTooltip => ResourceManager.GetString("MSAModeShortcutsTooltip", Culture);

        public static string MSANoPreviouslyConnectedSystems => ResourceManager.GetString("MSANoPreviouslyConnectedSystems", Culture);

        public static string ManageTagsDeleteConfirmation => ResourceManager.GetString("ManageTagsDeleteConfirmation", Culture);

        public static string ManageTagsDeleteConfirmationNoCount => ResourceManager.GetString("ManageTagsDeleteConfirmationNoCount", Culture);

        public static string ManageTagsDuplicateAlreadyExists => ResourceManager.GetString("ManageTagsDuplicateAlreadyExists", Culture);

        public static string ManageTagsErrorCreatingTag => ResourceManager.GetString("ManageTagsErrorCreatingTag", Culture);

        public static string ManageTagsMenuTitle => ResourceManager.GetString("ManageTagsMenuTitle", Culture);

        public static string ManageTagsTitle => ResourceManager.GetString("ManageTagsTitle", Culture);

        public static string ManageWorkstationSettingsText => ResourceManager.GetString("ManageWorkstationSettingsText", Culture);

        public static string Mbps => ResourceManager.GetString("Mbps", Culture);

        public static string MirageDownloadText1 => ResourceManager.GetString("MirageDownloadText1", Culture);

        public static string MirageDownloadText2 => ResourceManager.GetString("MirageDownloadText2", Culture);

        public static string MirageDownloadText3 => ResourceManager.GetString("MirageDownloadText3", Culture);

        public static string MonitorAutoAcceptRemoteRequests => ResourceManager.GetString("MonitorAutoAcceptRemoteRequests", Culture);

        public static string MonitorCellDoesNotExistError => ResourceManager.GetString("MonitorCellDoesNotExistError", Culture);

        public static string MonitorConfigExitConfirmMessage => ResourceManager.GetString("MonitorConfigExitConfirmMessage", Culture);

        public static string MonitorConfigExitConfirmTitle => ResourceManager.GetString("MonitorConfigExitConfirmTitle", Culture);

        public static string MonitorConfigFinishButtonText => ResourceManager.GetString("MonitorConfigFinishButtonText", Culture);

        public static string MonitorConfigSettingsNonUniqueMonitorNumberText => ResourceManager.GetString("MonitorConfigSettingsNonUniqueMonitorNumberText", Culture);

        public static string MonitorConfigSettingsRebootDialogText => ResourceManager.GetString("MonitorConfigSettingsRebootDialogText", Culture);

        public static string MonitorConfigSettingsRebootDialogTitle => ResourceManager.GetString("MonitorConfigSettingsRebootDialogTitle", Culture);

        public static string MonitorConfigSettingsRebootProgressDialogText => ResourceManager.GetString("MonitorConfigSettingsRebootProgressDialogText", Culture);

        public static string MonitorConfigSettingsRebootProgressDialogTitle => ResourceManager.GetString("MonitorConfigSettingsRebootProgressDialogTitle", Culture);

        public static string MonitorConfigSettingsRebootText => ResourceManager.GetString("MonitorConfigSettingsRebootText", Culture);

        public static string MonitorConfigSettingsRestoreButton => ResourceManager.GetString("MonitorConfigSettingsRestoreButton", Culture);

        public static string MonitorConfigSettingsRestoreDialogText => ResourceManager.GetString("MonitorConfigSettingsRestoreDialogText", Culture);

        public static string MonitorConfigSettingsRestoreDialogTitle => ResourceManager.GetString("MonitorConfigSettingsRestoreDialogTitle", Culture);

        public static string MonitorConfigSettingsRestoreSuccessDialogText => ResourceManager.GetString("MonitorConfigSettingsRestoreSuccessDialogText", Culture);

        public static string MonitorConfigSettingsRestoreSuccessDialogTitle => ResourceManager.GetString("MonitorConfigSettingsRestoreSuccessDialogTitle", Culture);

        public static string MonitorConfigSettingsRestoreUnsuccessDialogText => ResourceManager.GetString("MonitorConfigSettingsRestoreUnsuccessDialogText", Culture);

        public static string MonitorConfigSettingsRestoreUnsuccessDialogTitle => ResourceManager.GetString("MonitorConfigSettingsRestoreUnsuccessDialogTitle", Culture);

        public static string MonitorConfigValidationFailMessage => ResourceManager.GetString("MonitorConfigValidationFailMessage", Culture);

        public static string MonitorConfigValidationFailTitle => ResourceManager.GetString("MonitorConfigValidationFailTitle", Culture);

        public static string MonitorDoesNotExistError => ResourceManager.GetString("MonitorDoesNotExistError", Culture);

        public static string MonitorNumberCustomValidationError => ResourceManager.GetString("MonitorNumberCustomValidationError", Culture);

        public static string MonitorText => ResourceManager.GetString("MonitorText", Culture);

        public static string MonitorWallLabel => ResourceManager.GetString("MonitorWallLabel", Culture);

        public static string MultiServerAccessLoginWarningText => ResourceManager.GetString("MultiServerAccessLoginWarningText", Culture);

        public static string MultiServerAccessLoginWarningTitle => ResourceManager.GetString("MultiServerAccessLoginWarningTitle", Culture);

        public static string MultiServerAccessModeLabel => ResourceManager.GetString("MultiServerAccessModeLabel", Culture);

        public static string MultiSystemAccessModeText => ResourceManager.GetString("MultiSystemAccessModeText", Culture);

        public static string MultipleSiteDeletePromptMessage => ResourceManager.GetString("MultipleSiteDeletePromptMessage", Culture);

        public static string MyViews => ResourceManager.GetString("MyViews", Culture);

        public static string MyViewsAndGlobalViews => ResourceManager.GetString("MyViewsAndGlobalViews", Culture);

        public static string NameEmptyFieldValidation => ResourceManager.GetString("NameEmptyFieldValidation", Culture);

        public static string NewPresetHomeHeaderItem => ResourceManager.GetString("NewPresetHomeHeaderItem", Culture);

        public static string NewSavedWorkspace => ResourceManager.GetString("NewSavedWorkspace", Culture);

        public static string NewSiteDefaultAlias => ResourceManager.GetString("NewSiteDefaultAlias", Culture);

        public static string NoButtonContent => ResourceManager.GetString("NoButtonContent", Culture);

        public static string NoCameraStorageFilter => ResourceManager.GetString("NoCameraStorageFilter", Culture);

        public static string NoDestinationsFound => ResourceManager.GetString("NoDestinationsFound", Culture);

        public static string NoDoNotUseVxProButtonLabel => ResourceManager.GetString("NoDoNotUseVxProButtonLabel", Culture);

        public static string NoEnhancedDecodersWithProText => ResourceManager.GetString("NoEnhancedDecodersWithProText", Culture);

        public static string NoEnhancedDecodersWithProTitle => ResourceManager.GetString("NoEnhancedDecodersWithProTitle", Culture);

        public static string NoExportAllowedFromMultipleSitesErrorMessage => ResourceManager.GetString("NoExportAllowedFromMultipleSitesErrorMessage", Culture);

        public static string NoExportAllowedFromMultipleSitesErrorTitle => ResourceManager.GetString("NoExportAllowedFromMultipleSitesErrorTitle", Culture);

        public static string NoExportAllowedFromMultipleSitesNotificationMessage => ResourceManager.GetString("NoExportAllowedFromMultipleSitesNotificationMessage", Culture);

        public static string NoFilter => ResourceManager.GetString("NoFilter", Culture);

        public static string NoMatchingPresetError => ResourceManager.GetString("NoMatchingPresetError", Culture);

        public static string NoPatternsText => ResourceManager.GetString("NoPatternsText", Culture);

        public static string NoTagMatchWarning => ResourceManager.GetString("NoTagMatchWarning", Culture);

        public static string NotOnScreenFilter => ResourceManager.GetString("NotOnScreenFilter", Culture);

        public static string NotRecordingFilter => ResourceManager.GetString("NotRecordingFilter", Culture);

        public static string NotStreamingFilter => ResourceManager.GetString("NotStreamingFilter", Culture);

        public static string OfflineFilter => ResourceManager.GetString("OfflineFilter", Culture);

        public static string OfflineLabel => ResourceManager.GetString("OfflineLabel", Culture);

        public static string OkButton => ResourceManager.GetString("OkButton", Culture);

        public static string OnScreenFilter => ResourceManager.GetString("OnScreenFilter", Culture);

        public static string OnScreenLabel => ResourceManager.GetString("OnScreenLabel", Culture);

        public static string OnlineFilter => ResourceManager.GetString("OnlineFilter", Culture);

        public static string OnlineLabel => ResourceManager.GetString("OnlineLabel", Culture);

        public static string OnvifAnalyticOverlaysContextMenuHeader => ResourceManager.GetString("OnvifAnalyticOverlaysContextMenuHeader", Culture);

        public static string OpenCameraConfig => ResourceManager.GetString("OpenCameraConfig", Culture);

        public static string OpenDranetiaTools => ResourceManager.GetString("OpenDranetiaTools", Culture);

        public static string OrientationContextMenuHeader => ResourceManager.GetString("OrientationContextMenuHeader", Culture);

        public static string OtherUsersViews => ResourceManager.GetString("OtherUsersViews", Culture);

        public static string OverridenGlobalShortcutTooltip => ResourceManager.GetString("OverridenGlobalShortcutTooltip", Culture);

        public static string OverwriteMasterWithLocalFileButtonLabel => ResourceManager.GetString("OverwriteMasterWithLocalFileButtonLabel", Culture);

        public static string OwnerName => ResourceManager.GetString("OwnerName", Culture);

        public static string ParentSiteText => ResourceManager.GetString("ParentSiteText", Culture);

        public static string PasswordExpirationWarningBody => ResourceManager.GetString("PasswordExpirationWarningBody", Culture);

        public static string PasswordExpirationWarningTitle => ResourceManager.GetString("PasswordExpirationWarningTitle", Culture);

        public static string PasswordExpiredSharedDisplayButtonText => ResourceManager.GetString("PasswordExpiredSharedDisplayButtonText", Culture);

        public static string PasswordExpiredSharedDisplayText => ResourceManager.GetString("PasswordExpiredSharedDisplayText", Culture);

        public static string PasswordExpiredSharedDisplayTitle => ResourceManager.GetString("PasswordExpiredSharedDisplayTitle", Culture);

        public static string PatternMenuItem => ResourceManager.GetString("PatternMenuItem", Culture);

        public static string PatternStopMenuItem => ResourceManager.GetString("PatternStopMenuItem", Culture);

        public static string PersonalViewsOnly => ResourceManager.GetString("PersonalViewsOnly", Culture);

        public static string PhoenixActionGroupNameGeneral => ResourceManager.GetString("PhoenixActionGroupNameGeneral", Culture);

        public static string PhoenixActionGroupNameMiscellaneous => ResourceManager.GetString("PhoenixActionGroupNameMiscellaneous", Culture);

        public static string PhoenixActionGroupNamePlaybackMode => ResourceManager.GetString("PhoenixActionGroupNamePlaybackMode", Culture);

        public static string PhoenixActionGroupNamePtzMode => ResourceManager.GetString("PhoenixActionGroupNamePtzMode", Culture);

        public static string PixelSearchInstructions => ResourceManager.GetString("PixelSearchInstructions", Culture);

        public static string PixelSearchInstructionsTitle => ResourceManager.GetString("PixelSearchInstructionsTitle", Culture);

        public static string PixelSearchMenuHeader => ResourceManager.GetString("PixelSearchMenuHeader", Culture);

        public static string PluginsUnresponsiveDlgText => ResourceManager.GetString("PluginsUnresponsiveDlgText", Culture);

        public static string PresetDeleteConfirmationText => ResourceManager.GetString("PresetDeleteConfirmationText", Culture);

        public static string PresetDeleteConfirmationTitle => ResourceManager.GetString("PresetDeleteConfirmationTitle", Culture);

        public static string PresetDeleteErrorText => ResourceManager.GetString("PresetDeleteErrorText", Culture);

        public static string PresetDeleteErrorTitle => ResourceManager.GetString("PresetDeleteErrorTitle", Culture);

        public static string PresetsMenuItem => ResourceManager.GetString("PresetsMenuItem", Culture);

        public static string PtzCameraLocked => ResourceManager.GetString("PtzCameraLocked", Culture);

        public static string PtzCameraUnavailable => ResourceManager.GetString("PtzCameraUnavailable", Culture);

        public static string PtzCommandFailed => ResourceManager.GetString("PtzCommandFailed", Culture);

        public static string PtzLockedLabel => ResourceManager.GetString("PtzLockedLabel", Culture);

        public static string PtzNeedOverride => ResourceManager.GetString("PtzNeedOverride", Culture);

        public static string PtzUnauthorized => ResourceManager.GetString("PtzUnauthorized", Culture);

        public static string PtzUnavailable => ResourceManager.GetString("PtzUnavailable", Culture);

        public static string QuickExport_Custom_ContextMenuButton => ResourceManager.GetString("QuickExport_Custom_ContextMenuButton", Culture);

        public static string QuickExport_Next5Mins_ContextMenuButton => ResourceManager.GetString("QuickExport_Next5Mins_ContextMenuButton", Culture);

        public static string QuickExport_NextMin_ContextMenuButton => ResourceManager.GetString("QuickExport_NextMin_ContextMenuButton", Culture);

        public static string QuickExport_Previous5Mins_ContextMenuButton => ResourceManager.GetString("QuickExport_Previous5Mins_ContextMenuButton", Culture);

        public static string QuickExport_PreviousMin_ContextMenuButton => ResourceManager.GetString("QuickExport_PreviousMin_ContextMenuButton", Culture);

        public static string ReassignButtonLabel => ResourceManager.GetString("ReassignButtonLabel", Culture);

        public static string ReassignShortcut => ResourceManager.GetString("ReassignShortcut", Culture);

        public static string ReassignShortcutConclusion => ResourceManager.GetString("ReassignShortcutConclusion", Culture);

        public static string ReassignShortcutMessage => ResourceManager.GetString("ReassignShortcutMessage", Culture);

        public static string RecallWorkspaceWarning => ResourceManager.GetString("RecallWorkspaceWarning", Culture);

        public static string RecallWorkspaceWarningTitle => ResourceManager.GetString("RecallWorkspaceWarningTitle", Culture);

        public static string RecordingFilter => ResourceManager.GetString("RecordingFilter", Culture);

        public static string RecordingLabel => ResourceManager.GetString("RecordingLabel", Culture);

        public static string RefreshPatternsAndPresetsText => ResourceManager.GetString("RefreshPatternsAndPresetsText", Culture);

        public static string RelayText => ResourceManager.GetString("RelayText", Culture);

        public static string RelaysAndAuxMenuItem => ResourceManager.GetString("RelaysAndAuxMenuItem", Culture);

        public static string ReplaceButtonText => ResourceManager.GetString("ReplaceButtonText", Culture);

        public static string RepositionPresetConfirmationText => ResourceManager.GetString("RepositionPresetConfirmationText", Culture);

        public static string RepositionPresetConfirmationTitle => ResourceManager.GetString("RepositionPresetConfirmationTitle", Culture);

        public static string RepositionPresetErrorText => ResourceManager.GetString("RepositionPresetErrorText", Culture);

        public static string RepositionPresetErrorTitle => ResourceManager.GetString("RepositionPresetErrorTitle", Culture);

        public static string ResetCountOverlaysContextMenu => ResourceManager.GetString("ResetCountOverlaysContextMenu", Culture);

        public static string ResetWarningsButton => ResourceManager.GetString("ResetWarningsButton", Culture);

        public static string ResetWarningsConfirmationText => ResourceManager.GetString("ResetWarningsConfirmationText", Culture);

        public static string ResetWarningsFailedText => ResourceManager.GetString("ResetWarningsFailedText", Culture);

        public static string RestoreShortcutDefaultsButtonText => ResourceManager.GetString("RestoreShortcutDefaultsButtonText", Culture);

        public static string RestoreShortcutDefaultsText => ResourceManager.GetString("RestoreShortcutDefaultsText", Culture);

        public static string RestoreShortcutDefaultsTitle => ResourceManager.GetString("RestoreShortcutDefaultsTitle", Culture);

        public static string ReturningToSharedDisplayMode => ResourceManager.GetString("ReturningToSharedDisplayMode", Culture);

        public static string Rotate0ContextMenuHeader => ResourceManager.GetString("Rotate0ContextMenuHeader", Culture);

        public static string Rotate180ContextMenuHeader => ResourceManager.GetString("Rotate180ContextMenuHeader", Culture);

        public static string Rotate270ContextMenuHeader => ResourceManager.GetString("Rotate270ContextMenuHeader", Culture);

        public static string Rotate90ContextMenuHeader => ResourceManager.GetString("Rotate90ContextMenuHeader", Culture);

        public static string RotateContextMenuHeader => ResourceManager.GetString("RotateContextMenuHeader", Culture);

        public static string SaveAsIsButton => ResourceManager.GetString("SaveAsIsButton", Culture);

        public static string SaveButton => ResourceManager.GetString("SaveButton", Culture);

        public static string SaveChanges => ResourceManager.GetString("SaveChanges", Culture);

        public static string SaveChangesHeader => ResourceManager.GetString("SaveChangesHeader", Culture);

        public static string SaveChangesToSystemsListMessage => ResourceManager.GetString("SaveChangesToSystemsListMessage", Culture);

        public static string SaveFailedDialogTitle => ResourceManager.GetString("SaveFailedDialogTitle", Culture);

        public static string SaveListAndProceedToEditLabel => ResourceManager.GetString("SaveListAndProceedToEditLabel", Culture);

        public static string SavePresetWindowExistingTabNameWarning => ResourceManager.GetString("SavePresetWindowExistingTabNameWarning", Culture);

        public static string SavePresetWindowExistingWorkspaceNameWarning => ResourceManager.GetString("SavePresetWindowExistingWorkspaceNameWarning", Culture);

        public static string SavePresetWindowNoAvailableShortcutWarning => ResourceManager.GetString("SavePresetWindowNoAvailableShortcutWarning", Culture);

        public static string SavePresetWindowOverwriteShortcutWarning => ResourceManager.GetString("SavePresetWindowOverwriteShortcutWarning", Culture);

        public static string SaveSnapshotFailedErrorMsg => ResourceManager.GetString("SaveSnapshotFailedErrorMsg", Culture);

        public static string SaveSnapshotFailedTitle => ResourceManager.GetString("SaveSnapshotFailedTitle", Culture);

        public static string SaveSystemSettingsTitle => ResourceManager.GetString("SaveSystemSettingsTitle", Culture);

        public static string SaveSystemsListBeforeEditMessage => ResourceManager.GetString("SaveSystemsListBeforeEditMessage", Culture);

        public static string SaveSystemsListBeforeEditTitle => ResourceManager.GetString("SaveSystemsListBeforeEditTitle", Culture);

        public static string SaveToLocalDiskButtonLabel => ResourceManager.GetString("SaveToLocalDiskButtonLabel", Culture);

        public static string SaveWorkstationSettingsTitle => ResourceManager.GetString("SaveWorkstationSettingsTitle", Culture);

        public static string SavedInvestigationName => ResourceManager.GetString("SavedInvestigationName", Culture);

        public static string SavedTabName => ResourceManager.GetString("SavedTabName", Culture);

        public static string ScreenArrangerWorkspacesTitle => ResourceManager.GetString("ScreenArrangerWorkspacesTitle", Culture);

        public static string SelectEventWindow_AllCategories => ResourceManager.GetString("SelectEventWindow_AllCategories", Culture);

        public static string SelectEventWindow_DefaultFilterText => ResourceManager.GetString("SelectEventWindow_DefaultFilterText", Culture);

        public static string SelectedInvestigationDeleted => ResourceManager.GetString("SelectedInvestigationDeleted", Culture);

        public static string SelectedTabDeleted => ResourceManager.GetString("SelectedTabDeleted", Culture);

        public static string SelectedWorkspaceDeleted => ResourceManager.GetString("SelectedWorkspaceDeleted", Culture);

        public static string SendPresetContextMenuItem => ResourceManager.GetString("SendPresetContextMenuItem", Culture);

        public static string SendToText => ResourceManager.GetString("SendToText", Culture);

        public static string SequencePauseButtonText => ResourceManager.GetString("SequencePauseButtonText", Culture);

        public static string SequenceReplacementModeFullGridLabel => ResourceManager.GetString("SequenceReplacementModeFullGridLabel", Culture);

        public static string SequenceReplacementModeOneAtATimeLabel => ResourceManager.GetString("SequenceReplacementModeOneAtATimeLabel", Culture);

        public static string SequenceStartButtonText => ResourceManager.GetString("SequenceStartButtonText", Culture);

        public static string SerenityCommunicationErrorMessage => ResourceManager.GetString("SerenityCommunicationErrorMessage", Culture);

        public static string SerenityLicenseRequiredErrorMessage => ResourceManager.GetString("SerenityLicenseRequiredErrorMessage", Culture);

        public static string ServerErrorButtonText => ResourceManager.GetString("ServerErrorButtonText", Culture);

        public static string ServerErrorDialogText => ResourceManager.GetString("ServerErrorDialogText", Culture);

        public static string ServerErrorDialogTitle => ResourceManager.GetString("ServerErrorDialogTitle", Culture);

        public static string ServerFailedMessage => ResourceManager.GetString("ServerFailedMessage", Culture);

        public static string SharedDisplayConnectionFailedSaveAnyway => ResourceManager.GetString("SharedDisplayConnectionFailedSaveAnyway", Culture);

        public static string SharedDisplayLoginFailedDialogText => ResourceManager.GetString("SharedDisplayLoginFailedDialogText", Culture);

        public static string SharedDisplayLoginFailedDialogTitle => ResourceManager.GetString("SharedDisplayLoginFailedDialogTitle", Culture);

        public static string SharedDisplayMonitor => ResourceManager.GetString("SharedDisplayMonitor", Culture);

        public static string SharedDisplayMonitorAndCell => ResourceManager.GetString("SharedDisplayMonitorAndCell", Culture);

        public static string SharedMasterListAuthorizedWarningLabel => ResourceManager.GetString("SharedMasterListAuthorizedWarningLabel", Culture);

        public static string SharedMasterListAuthorizedWarningMessage => ResourceManager.GetString("SharedMasterListAuthorizedWarningMessage", Culture);

        public static string SharedMasterSystemsListCorruptMessage => ResourceManager.GetString("SharedMasterSystemsListCorruptMessage", Culture);

        public static string SharedMasterSystemsListDoesNotExistMessage => ResourceManager.GetString("SharedMasterSystemsListDoesNotExistMessage", Culture);

        public static string SharedMasterSystemsListFileCorruptFileMessage => ResourceManager.GetString("SharedMasterSystemsListFileCorruptFileMessage", Culture);

        public static string SharedMasterSystemsListFileDoesNotExistMessage => ResourceManager.GetString("SharedMasterSystemsListFileDoesNotExistMessage", Culture);

        public static string SharedMasterSystemsListFileErrorWarningLabel => ResourceManager.GetString("SharedMasterSystemsListFileErrorWarningLabel", Culture);

        public static string SharedMasterSystemsListFileLocationUnreachableMessage => ResourceManager.GetString("SharedMasterSystemsListFileLocationUnreachableMessage", Culture);

        public static string SharedMasterSystemsListMissingOrInvalidFilesWarningLabel => ResourceManager.GetString("SharedMasterSystemsListMissingOrInvalidFilesWarningLabel", Culture);

        public static string SharedMasterSystemsListMultipleFilesCorruptFileMessage => ResourceManager.GetString("SharedMasterSystemsListMultipleFilesCorruptFileMessage", Culture);

        public static string SharedMasterSystemsListNoFileWarningLabel => ResourceManager.GetString("SharedMasterSystemsListNoFileWarningLabel", Culture);

        public static string SharedMasterSystemsListNoFilesWarningLabel => ResourceManager.GetString("SharedMasterSystemsListNoFilesWarningLabel", Culture);

        public static string SharedMasterSystemsListNoListWarningLabel => ResourceManager.GetString("SharedMasterSystemsListNoListWarningLabel", Culture);

        public static string SharedMasterSystemsListNoValidFilesMessage => ResourceManager.GetString("SharedMasterSystemsListNoValidFilesMessage", Culture);

        public static string SharedMasterSystemsListUseLocalFileMessage => ResourceManager.GetString("SharedMasterSystemsListUseLocalFileMessage", Culture);

        public static string SharedMasterSystemsListUseLocalOrOverwriteFileMessage => ResourceManager.GetString("SharedMasterSystemsListUseLocalOrOverwriteFileMessage", Culture);

        public static string ShiftKeyText => ResourceManager.GetString("ShiftKeyText", Culture);

        public static string ShortcutComboBoxDefaultText => ResourceManager.GetString("ShortcutComboBoxDefaultText", Culture);

        public static string ShortcutHeader => ResourceManager.GetString("ShortcutHeader", Culture);

        public static string ShortcutKeyCapsLock => ResourceManager.GetString("ShortcutKeyCapsLock", Culture);

        public static string ShortcutKeyEnter => ResourceManager.GetString("ShortcutKeyEnter", Culture);

        public static string ShortcutKeyMinus => ResourceManager.GetString("ShortcutKeyMinus", Culture);

        public static string ShortcutKeyNumPad => ResourceManager.GetString("ShortcutKeyNumPad", Culture);

        public static string ShortcutKeyPageDown => ResourceManager.GetString("ShortcutKeyPageDown", Culture);

        public static string ShortcutKeyPageUp => ResourceManager.GetString("ShortcutKeyPageUp", Culture);

        public static string ShortcutKeyPlus => ResourceManager.GetString("ShortcutKeyPlus", Culture);

        public static string ShowCountingLineCountsLabel => ResourceManager.GetString("ShowCountingLineCountsLabel", Culture);

        public static string ShowCountingLinesLabel => ResourceManager.GetString("ShowCountingLinesLabel", Culture);

        public static string ShowObjectBoundingBoxesLabel => ResourceManager.GetString("ShowObjectBoundingBoxesLabel", Culture);

        public static string ShowObjectDetectionZonesLabel => ResourceManager.GetString("ShowObjectDetectionZonesLabel", Culture);

        public static string ShowOnvifObjectBoundingBoxesLabel => ResourceManager.GetString("ShowOnvifObjectBoundingBoxesLabel", Culture);

        public static string SimpleAnalyticOverlaysContextMenuHeader => ResourceManager.GetString("SimpleAnalyticOverlaysContextMenuHeader", Culture);

        public static string SingleServerAccessModeLabel => ResourceManager.GetString("SingleServerAccessModeLabel", Culture);

        public static string SingleSiteDeletePromptMessage => ResourceManager.GetString("SingleSiteDeletePromptMessage", Culture);

        public static string SituationCategoryType_Admin => ResourceManager.GetString("SituationCategoryType_Admin", Culture);

        public static string SituationCategoryType_Analytic => ResourceManager.GetString("SituationCategoryType_Analytic", Culture);

        public static string SituationCategoryType_Custom => ResourceManager.GetString("SituationCategoryType_Custom", Culture);

        public static string SituationCategoryType_External => ResourceManager.GetString("SituationCategoryType_External", Culture);

        public static string SituationCategoryType_Hardware => ResourceManager.GetString("SituationCategoryType_Hardware", Culture);

        public static string SituationCategoryType_System => ResourceManager.GetString("SituationCategoryType_System", Culture);

        public static string SituationsListSelectionInfo => ResourceManager.GetString("SituationsListSelectionInfo", Culture);

        public static string SourceListColumnName => ResourceManager.GetString("SourceListColumnName", Culture);

        public static string SourceListColumnNumber => ResourceManager.GetString("SourceListColumnNumber", Culture);

        public static string SourceListDefaultLoadingMessage => ResourceManager.GetString("SourceListDefaultLoadingMessage", Culture);

        public static string SourceListLoadingMessage => ResourceManager.GetString("SourceListLoadingMessage", Culture);

        public static string SourceListSelectionInfo => ResourceManager.GetString("SourceListSelectionInfo", Culture);

        public static string SourceListTimeoutText => ResourceManager.GetString("SourceListTimeoutText", Culture);

        public static string SourceListTimeoutTitle => ResourceManager.GetString("SourceListTimeoutTitle", Culture);

        public static string SpaceMouseSoftwareErrorText => ResourceManager.GetString("SpaceMouseSoftwareErrorText", Culture);

        public static string SpaceMouseSoftwareWarningText => ResourceManager.GetString("SpaceMouseSoftwareWarningText", Culture);

        public static string SpaceMouseSoftwareWarningTitle => ResourceManager.GetString("SpaceMouseSoftwareWarningTitle", Culture);

        public static string StopWasherText => ResourceManager.GetString("StopWasherText", Culture);

        public static string StopWashingProcedureText => ResourceManager.GetString("StopWashingProcedureText", Culture);

        public static string StreamExportWithPlayerButtonContent => ResourceManager.GetString("StreamExportWithPlayerButtonContent", Culture);

        public static string StreamingDisabledWhilePreparingToolTip => ResourceManager.GetString("StreamingDisabledWhilePreparingToolTip", Culture);

        public static string StreamingFilter => ResourceManager.GetString("StreamingFilter", Culture);

        public static string SyncPlaybackSelectionLabelNoMax => ResourceManager.GetString("SyncPlaybackSelectionLabelNoMax", Culture);

        public static string SyncPlaybackSelectionLabelNoMaxWithHiddenCell => ResourceManager.GetString("SyncPlaybackSelectionLabelNoMaxWithHiddenCell", Culture);

        public static string SyncPlaybackSelectionLabelWithMax => ResourceManager.GetString("SyncPlaybackSelectionLabelWithMax", Culture);

        public static string SyncPlaybackSelectionLabelWithMaxWithHiddenCell => ResourceManager.GetString("SyncPlaybackSelectionLabelWithMaxWithHiddenCell", Culture);

        public static string SynchronizingTime => ResourceManager.GetString("SynchronizingTime", Culture);

        public static string SystemExistsErrorText => ResourceManager.GetString("SystemExistsErrorText", Culture);

        public static string SystemListConnectionInfo => ResourceManager.GetString("SystemListConnectionInfo", Culture);

        public static string SystemListOneConnectionInfo => ResourceManager.GetString("SystemListOneConnectionInfo", Culture);

        public static string SystemsListFilterHint => ResourceManager.GetString("SystemsListFilterHint", Culture);

        public static string Tab => ResourceManager.GetString("Tab", Culture);

        public static string TabDeleteFailedText => ResourceManager.GetString("TabDeleteFailedText", Culture);

        public static string TabDeleteFailedTitle => ResourceManager.GetString("TabDeleteFailedTitle", Culture);

        public static string TabError => ResourceManager.GetString("TabError", Culture);

        public static string TabLayoutsHeader => ResourceManager.GetString("TabLayoutsHeader", Culture);

        public static string PrimeSourcesHeader => ResourceManager.GetString("PrimeSourcesHeader", Culture);

        public static string PrimeBookmarksHeader => ResourceManager.GetString("PrimeBookmarksHeader", Culture);

        public static string PrimeMapsHeader => ResourceManager.GetString("PrimeMapsHeader", Culture);

        public static string PrimePluginsHeader => ResourceManager.GetString("PrimePluginsHeader", Culture);

        public static string PrimeTabsHeader => ResourceManager.GetString("PrimeTabsHeader", Culture);

        public static string PrimeSystemsHeader => ResourceManager.GetString("PrimeSystemsHeader", Culture);

        public static string TabModeAlarmSequenceText => ResourceManager.GetString("TabModeAlarmSequenceText", Culture);

        public static string TabModeCollabText => ResourceManager.GetString("TabModeCollabText", Culture);

        public static string TabModeNormalText => ResourceManager.GetString("TabModeNormalText", Culture);

        public static string TabModeSequenceText => ResourceManager.GetString("TabModeSequenceText", Culture);

        public static string TabNameFilterHint => ResourceManager.GetString("TabNameFilterHint", Culture);

        public static string TabSaveFailedText => ResourceManager.GetString("TabSaveFailedText", Culture);

        public static string TabSaveFailedTitle => ResourceManager.GetString("TabSaveFailedTitle", Culture);

        public static string TabSummaryPlugin => ResourceManager.GetString("TabSummaryPlugin", Culture);

        public static string TabSummaryVideo => ResourceManager.GetString("TabSummaryVideo", Culture);

        public static string TabTypeInvestigationHeader => ResourceManager.GetString("TabTypeInvestigationHeader", Culture);

        public static string TabTypeMonitorWallHeader => ResourceManager.GetString("TabTypeMonitorWallHeader", Culture);

        public static string TabTypeTrafficXpertHeader => ResourceManager.GetString("TabTypeTrafficXpertHeader", Culture);

        public static string TabTypeVideoHeader => ResourceManager.GetString("TabTypeVideoHeader", Culture);

        public static string TabUntitledInvestigationLabel => ResourceManager.GetString("TabUntitledInvestigationLabel", Culture);

        public static string TabUntitledVideoLabel => ResourceManager.GetString("TabUntitledVideoLabel", Culture);

        public static string TabsTooltip => ResourceManager.GetString("TabsTooltip", Culture);

        public static string TagDeletedFeedbackMessageNoPermissions => ResourceManager.GetString("TagDeletedFeedbackMessageNoPermissions", Culture);

        public static string TagDeletedFeedbackMessageWithFailure => ResourceManager.GetString("TagDeletedFeedbackMessageWithFailure", Culture);

        public static string TagNameExceedsMaximumLength => ResourceManager.GetString("TagNameExceedsMaximumLength", Culture);

        public static string TagSuccessfullyDeletedFeedbackMessage => ResourceManager.GetString("TagSuccessfullyDeletedFeedbackMessage", Culture);

        public static string TempWorkspaceName => ResourceManager.GetString("TempWorkspaceName", Culture);

        public static string TightVncNotEnabledErrorMessage => ResourceManager.GetString("TightVncNotEnabledErrorMessage", Culture);

        public static string TightVncNotEnabledErrorMessageHint => ResourceManager.GetString("TightVncNotEnabledErrorMessageHint", Culture);

        public static string TightVncNotEnabledErrorTitle => ResourceManager.GetString("TightVncNotEnabledErrorTitle", Culture);

        public static string TimeGreaterThanMaxDivergenceDecoderLine => ResourceManager.GetString("TimeGreaterThanMaxDivergenceDecoderLine", Culture);

        public static string TimeGreaterThanMaxDivergenceMessage => ResourceManager.GetString("TimeGreaterThanMaxDivergenceMessage", Culture);

        public static string TimeGreaterThanMaxDivergenceTitle => ResourceManager.GetString("TimeGreaterThanMaxDivergenceTitle", Culture);

        public static string TimeIsNotValid => ResourceManager.GetString("TimeIsNotValid", Culture);

        public static string TimeSpanHoursLabel => ResourceManager.GetString("TimeSpanHoursLabel", Culture);

        public static string TimeSpanHoursMinutesLabel => ResourceManager.GetString("TimeSpanHoursMinutesLabel", Culture);

        public static string TimeSpanHoursMinutesSecondsLabel => ResourceManager.GetString("TimeSpanHoursMinutesSecondsLabel", Culture);

        public static string TimeSpanHoursSecondsLabel => ResourceManager.GetString("TimeSpanHoursSecondsLabel", Culture);

        public static string TimeSpanMinuteLabel => ResourceManager.GetString("TimeSpanMinuteLabel", Culture);

        public static string TimeSpanMinutesLabel => ResourceManager.GetString("TimeSpanMinutesLabel", Culture);

        public static string TimeSpanMinutesSecondsLabel => ResourceManager.GetString("TimeSpanMinutesSecondsLabel", Culture);

        public static string TimeSpanSecondsLabel => ResourceManager.GetString("TimeSpanSecondsLabel", Culture);

        public static string TimeSyncErrorMSAText => ResourceManager.GetString("TimeSyncErrorMSAText", Culture);

        public static string TimeSyncErrorSSAText => ResourceManager.GetString("TimeSyncErrorSSAText", Culture);

        public static string TimelineControlSourceSummary => ResourceManager.GetString("TimelineControlSourceSummary", Culture);

        public static string TrafficXpertViewLast1HourText => ResourceManager.GetString("TrafficXpertViewLast1HourText", Culture);

        public static string TrafficXpertViewLast1MinuteText => ResourceManager.GetString("TrafficXpertViewLast1MinuteText", Culture);

        public static string TrafficXpertViewLast24HoursText => ResourceManager.GetString("TrafficXpertViewLast24HoursText", Culture);

        public static string TrafficXpertViewLastDaysFormatText => ResourceManager.GetString("TrafficXpertViewLastDaysFormatText", Culture);

        public static string TrafficXpertViewLastHoursFormatText => ResourceManager.GetString("TrafficXpertViewLastHoursFormatText", Culture);

        public static string TrafficXpertViewLastMinutesFormatText => ResourceManager.GetString("TrafficXpertViewLastMinutesFormatText", Culture);

        public static string TrafficXpertViewLastNeverText => ResourceManager.GetString("TrafficXpertViewLastNeverText", Culture);

        public static string TriggerWasherText => ResourceManager.GetString("TriggerWasherText", Culture);

        public static string TriggerWashingProcedureText => ResourceManager.GetString("TriggerWashingProcedureText", Culture);

        public static string UnableToDownloadExportPlayerErrorMessage => ResourceManager.GetString("UnableToDownloadExportPlayerErrorMessage", Culture);

        public static string Unauthenticated => ResourceManager.GetString("Unauthenticated", Culture);

        public static string UncategorizedFolderTagsTitle => ResourceManager.GetString("UncategorizedFolderTagsTitle", Culture);

        public static string Unknown => ResourceManager.GetString("Unknown", Culture);

        public static string UnknownError => ResourceManager.GetString("UnknownError", Culture);

        public static string UnsavedChangesShortcutsTooltip => ResourceManager.GetString("UnsavedChangesShortcutsTooltip", Culture);

        public static string UnsavedShortcutsDialogText => ResourceManager.GetString("UnsavedShortcutsDialogText", Culture);

        public static string UnsavedShortcutsDialogTitle => ResourceManager.GetString("UnsavedShortcutsDialogTitle", Culture);

        public static string UntitledExportPlaylistName => ResourceManager.GetString("UntitledExportPlaylistName", Culture);

        public static string UpgradeMSALoginChangesMessage => ResourceManager.GetString("UpgradeMSALoginChangesMessage", Culture);

        public static string UpgradeMSALoginChangesTitle => ResourceManager.GetString("UpgradeMSALoginChangesTitle", Culture);

        public static string UseLocalFileButtonLabel => ResourceManager.GetString("UseLocalFileButtonLabel", Culture);

        public static string UserClientAdminUnauthorizedRenameText => ResourceManager.GetString("UserClientAdminUnauthorizedRenameText", Culture);

        public static string UserClientAdminUnauthorizedRenameTitle => ResourceManager.GetString("UserClientAdminUnauthorizedRenameTitle", Culture);

        public static string UserClientAdminUnknownRenameText => ResourceManager.GetString("UserClientAdminUnknownRenameText", Culture);

        public static string UserClientAdminUnknownRenameTitle => ResourceManager.GetString("UserClientAdminUnknownRenameTitle", Culture);

        public static string UserContextSavedViews => ResourceManager.GetString("UserContextSavedViews", Culture);

        public static string UserMenuPreferences => ResourceManager.GetString("UserMenuPreferences", Culture);

        public static string UserMenuConfigureWorkstation => ResourceManager.GetString("UserMenuConfigureWorkstation", Culture);

        public static string UserMenuSavedViewLauncher => ResourceManager.GetString("UserMenuSavedViewLauncher", Culture);

        public static string UserMenuExportArchive => ResourceManager.GetString("UserMenuExportArchive", Culture);

        public static string UserMenuEventViewer => ResourceManager.GetString("UserMenuEventViewer", Culture);

        public static string UserMenuKeyboardShortcuts => ResourceManager.GetString("UserMenuKeyboardShortcuts", Culture);

        public static string UserMenuHelp => ResourceManager.GetString("UserMenuHelp", Culture);

        public static string UserMenuAbout => ResourceManager.GetString("UserMenuAbout", Culture);

        public static string UserContextSavedViewsUserTitle => ResourceManager.GetString("UserContextSavedViewsUserTitle", Culture);

        public static string UserCredentialsTitle => ResourceManager.GetString("UserCredentialsTitle", Culture);

        public static string UserSessionErrorDialogText => ResourceManager.GetString("UserSessionErrorDialogText", Culture);

        public static string UserSessionErrorDialogTitle => ResourceManager.GetString("UserSessionErrorDialogTitle", Culture);

        public static string VideoCellLiveTimestamp => ResourceManager.GetString("VideoCellLiveTimestamp", Culture);

        public static string VideoExpertTitle => ResourceManager.GetString("VideoExpertTitle", Culture);

        public static string VideoQualityD1StreamTooltip => ResourceManager.GetString("VideoQualityD1StreamTooltip", Culture);

        public static string VideoQualityJpegStreamingTooltip => ResourceManager.GetString("VideoQualityJpegStreamingTooltip", Culture);

        public static string VideoQualityJpegThumbnailTooltip => ResourceManager.GetString("VideoQualityJpegThumbnailTooltip", Culture);

        public static string VideoQualityNoVideoTooltip => ResourceManager.GetString("VideoQualityNoVideoTooltip", Culture);

        public static string VideoQualitySIFStreamTooltip => ResourceManager.GetString("VideoQualitySIFStreamTooltip", Culture);

        public static string VideoQualitySecondaryStreamTooltip => ResourceManager.GetString("VideoQualitySecondaryStreamTooltip", Culture);

        public static string VideoQualityTertiaryStreamTooltip => ResourceManager.GetString("VideoQualityTertiaryStreamTooltip", Culture);

        public static string VideoStatisticsButton => ResourceManager.GetString("VideoStatisticsButton", Culture);

        public static string VideoStatsCalculating => ResourceManager.GetString("VideoStatsCalculating", Culture);

        public static string VideoStatsConfiguredBitrateUnavailable => ResourceManager.GetString("VideoStatsConfiguredBitrateUnavailable", Culture);

        public static string VideoStatsDisplayJitterNone => ResourceManager.GetString("VideoStatsDisplayJitterNone", Culture);

        public static string VideoStatsEncodingUnknown => ResourceManager.GetString("VideoStatsEncodingUnknown", Culture);

        public static string VideoStatsGpuAccelerationDisabled => ResourceManager.GetString("VideoStatsGpuAccelerationDisabled", Culture);

        public static string VideoStatsGpuAccelerationEnabledAndActive => ResourceManager.GetString("VideoStatsGpuAccelerationEnabledAndActive", Culture);

        public static string VideoStatsGpuAccelerationEnabledButInactive => ResourceManager.GetString("VideoStatsGpuAccelerationEnabledButInactive", Culture);

        public static string VideoStatsModeD1FullFrame => ResourceManager.GetString("VideoStatsModeD1FullFrame", Culture);

        public static string VideoStatsModeD1IFrame => ResourceManager.GetString("VideoStatsModeD1IFrame", Culture);

        public static string VideoStatsModeJpegPull => ResourceManager.GetString("VideoStatsModeJpegPull", Culture);

        public static string VideoStatsModePlaybackFullFrame => ResourceManager.GetString("VideoStatsModePlaybackFullFrame", Culture);

        public static string VideoStatsModePlaybackIFrame => ResourceManager.GetString("VideoStatsModePlaybackIFrame", Culture);

        public static string VideoStatsModePrimaryFullFrame => ResourceManager.GetString("VideoStatsModePrimaryFullFrame", Culture);

        public static string VideoStatsModePrimaryIFrame => ResourceManager.GetString("VideoStatsModePrimaryIFrame", Culture);

        public static string VideoStatsModeSIFFullFrame => ResourceManager.GetString("VideoStatsModeSIFFullFrame", Culture);

        public static string VideoStatsModeSIFIFrame => ResourceManager.GetString("VideoStatsModeSIFIFrame", Culture);

        public static string VideoStatsModeSecondaryFullFrame => ResourceManager.GetString("VideoStatsModeSecondaryFullFrame", Culture);

        public static string VideoStatsModeSecondaryIFrame => ResourceManager.GetString("VideoStatsModeSecondaryIFrame", Culture);

        public static string VideoStatsModeTertiaryFullFrame => ResourceManager.GetString("VideoStatsModeTertiaryFullFrame", Culture);

        public static string VideoStatsModeTertiaryIFrame => ResourceManager.GetString("VideoStatsModeTertiaryIFrame", Culture);

        public static string VideoStatsModeUnknown => ResourceManager.GetString("VideoStatsModeUnknown", Culture);

        public static string VideoStatsSourceUnknown => ResourceManager.GetString("VideoStatsSourceUnknown", Culture);

        public static string VideoStatsStreamInfoUnknown => ResourceManager.GetString("VideoStatsStreamInfoUnknown", Culture);

        public static string VideoStatsTransportUnknown => ResourceManager.GetString("VideoStatsTransportUnknown", Culture);

        public static string ViewsFilterText => ResourceManager.GetString("ViewsFilterText", Culture);

        public static string VxDefaultProfileText => ResourceManager.GetString("VxDefaultProfileText", Culture);

        public static string WallContextMenuHeader => ResourceManager.GetString("WallContextMenuHeader", Culture);

        public static string WindowsPerformanceSettingsWarning => ResourceManager.GetString("WindowsPerformanceSettingsWarning", Culture);

        public static string WiperOffText => ResourceManager.GetString("WiperOffText", Culture);

        public static string WiperOnText => ResourceManager.GetString("WiperOnText", Culture);

        public static string Workspace => ResourceManager.GetString("Workspace", Culture);

        public static string WorkspaceDeleteFailedText => ResourceManager.GetString("WorkspaceDeleteFailedText", Culture);

        public static string WorkspaceDeleteFailedTitle => ResourceManager.GetString("WorkspaceDeleteFailedTitle", Culture);

        public static string WorkspaceError => ResourceManager.GetString("WorkspaceError", Culture);

        public static string WorkspaceNameFilterHint => ResourceManager.GetString("WorkspaceNameFilterHint", Culture);

        public static string WorkspaceSaveFailedText => ResourceManager.GetString("WorkspaceSaveFailedText", Culture);

        public static string WorkspaceSaveFailedTitle => ResourceManager.GetString("WorkspaceSaveFailedTitle", Culture);

        public static string WorkspacesTooltip => ResourceManager.GetString("WorkspacesTooltip", Culture);

        public static string WorkstationConfigLoginFailedDialogMessage => ResourceManager.GetString("WorkstationConfigLoginFailedDialogMessage", Culture);

        public static string WorkstationModeAddDeviceError => ResourceManager.GetString("WorkstationModeAddDeviceError", Culture);

        public static string WorkstationModeAddDeviceErrorTitle => ResourceManager.GetString("WorkstationModeAddDeviceErrorTitle", Culture);

        public static string WorkstationModeSharedDisplayUserLacksDeviceChangePermission => ResourceManager.GetString("WorkstationModeSharedDisplayUserLacksDeviceChangePermission", Culture);

        public static string YesButtonContent => ResourceManager.GetString("YesButtonContent", Culture);

        public static string YesDisconnectDecoders => ResourceManager.GetString("YesDisconnectDecoders", Culture);
    }
}
