using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime;
using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Dranetia.Phoenix.UI.Prime.User;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.ViewModel
{
    /// <summary>
    /// This factory of Serenity UI View Models is used to get the event archive, and other dependendencies like
    /// Services without the Views/ViewModels having to know about core components...
    /// </summary>
    public interface IViewModelFactory
    {
        /// <summary>
        /// Creates the work space edit window view model.
        /// Does not configure Tab Definition of the workspaces, as these two are not related.
        /// </summary>
        WorkspaceEditWindowViewModel CreateWorkspaceEditWindowViewModel(WorkspaceDefinitionModel workspaceDefinition);


        /// <summary>
        /// Crezates a view model for TabSaveAsWindow
        /// </summary>
        /// <param name="tabDefinition">The tab definition from a tab model</param>
        /// <returns>A new instance of TabSaveAsWindowViewModel</returns>
        TabSaveAsWindowViewModel CreateTabSaveAsWindowViewModel(TabDefinitionModel tabDefinition);

        /// <summary>
        /// Crezates a view model for TabSaveAsWindow
        /// </summary>
        /// <param name="tabViewModel">The tab view model</param>
        /// <returns>A new instance of TabSaveAsWindowViewModel</returns>
        TabSaveAsWindowViewModel CreateTabSaveAsWindowViewModel(TabViewModel tabViewModel);

        /// <summary>
        /// Create a new <see cref="TabViewModel"/> instance representing a new tab in
        /// an undefined state.
        /// </summary>
        /// <returns>The new instance of <see cref="TabViewModel"/> hydrated for a
        /// new tab.</returns>
        /// <remarks>For now, this does not require any special way to know where to
        /// get undefined tabs and configure them for use by the UI.</remarks>
        TabViewModel CreateTabViewModel(ISerTab serTab);

        /// <summary>
        /// Builds the tab mode view model, bound to its parent tab view model.
        /// </summary>
        TabModeViewModel CreateTabModeViewModel(TabModeModel tabMode, TabViewModel parentTabViewModel);

        /// <summary>
        /// Create a new <see cref="TabViewModel"/> instance. The model provided is
        /// a <seealso cref="TabDefinitionModel"/> every tab must be backed
        /// by a model of this type. The storage of these models is not defined by
        /// this interface. 
        /// </summary>
        /// <param name="tabDefinition">A fully defined <seealso
        /// cref="TabDefinitionModel"/> instance containing all details of a tab needed
        /// to create a new instance of <see cref="TabViewModel"/> including deep
        /// contents like cells.</param>
        /// <returns>A new instance of <see cref="TabViewModel"/> hydrated with all of
        /// the settings found in the provided <seealso cref="TabDefinitionModel"/>.
        /// </returns>
        TabViewModel CreateTabViewModel(TabDefinitionModel tabDefinition, ISerPlaybackState playbackState);

        /// <summary>
        /// Create a new instance of <see cref="RetrimTabViewModel"/>.
        /// </summary>
        /// <param name="exportViewModel">An existing <see cref="ExportViewModel"/> to be used to
        /// hydrate the new instance of <see cref="RetrimTabViewModel"/>.</param>
        /// <param name="dispatcher">A concrete instance of <see cref="IDispatcher"/> used by the
        /// constructed <see cref="RetrimTabViewModel"/>.</param>
        /// <returns>A new instance of <see cref="RetrimTabViewModel"/> hydrated with all of
        /// the settings found in the provided <see cref="ExportViewModel"/>.</returns>
        RetrimTabViewModel CreateRetrimTabViewModel(ExportViewModel exportViewModel, IDispatcher dispatcher);

        /// <summary>
        /// Creates a new instance of <see cref="LogsDownloadWindowViewModel"/>
        /// </summary>
        /// <returns><see cref="LogsDownloadWindowViewModel"/></returns>
        LogsDownloadWindowViewModel CreateDownloadLogsDialogViewModel(LogToSupportHelper logToSupportHelper);
        /// <summary>
        /// Create new, empty, tab definition from a Serenity supplied Tab and Cell Layout.
        /// </summary>
        /// <param name="serTab">Serenity supplied tab which is being saved.</param>
        /// <param name="cellLayout">Serenity supplied layout which is being saved.</param>
        /// <param name="user">The user whose workstation the tab is being saved.</param>
        /// <returns><see cref="TabDefinitionModel"/></returns>
        TabDefinitionModel NewTabDefinitionModel(ISerTab serTab, ISerCellGridDefinition cellLayout, ISerUser user);


        /// <summary>
        /// Creates a new instance of the <see cref="MonitorWallTabViewModel"/>
        /// representing a brand new tab.
        /// </summary>
        /// <param name="serTab">The serenity tab, representing a default tab for Monitor Wall tabs</param>
        /// <returns>The new MonitorWallTabViewModel instance</returns>
        MonitorWallTabViewModel CreateMonitorWallTabViewModel(ISerTab serTab);

        /// <summary>
        /// Creates a new instance of <see cref="MonitorWallTabViewModel"/> from
        /// supplied definition which will be used to hydrate the State of the view model.
        /// </summary>
        /// <param name="tabDefinition">The tab definition that corresponds to a MonitorWallTab</param>
        /// <returns>The new MonitorWallTabViewModel instance</returns>
        MonitorWallTabViewModel CreateMonitorWallTabViewModel(TabDefinitionModel tabDefinition);

        /// <summary>
        /// Creates a new instance of the <see cref="TrafficXpertTabViewModel"/>
        /// representing a brand new tab.
        /// </summary>
        /// <param name="serTab">The serenity tab, representing a default tab for Traffic Xpert tabs</param>
        /// <returns>The new TrafficXpertTabViewModel instance</returns>
        TrafficXpertTabViewModel CreateTrafficXpertTabViewModel(ISerTab serTab);

        /// <summary>
        /// Creates a new instance of <see cref="TrafficXpertTabViewModel"/> from
        /// supplied definition which will be used to hydrate the State of the view model.
        /// </summary>
        /// <param name="tabDefinition">The tab definition that corresponds to a TrafficXpertTab</param>
        /// <returns>The new TrafficXpertTabViewModel instance</returns>
        TrafficXpertTabViewModel CreateTrafficXpertTabViewModel(TabDefinitionModel tabDefinition);


        /// <summary>
        /// Builds shared configuration warnings from a load result. cacheFilesExist changes what
        /// the warnings can offer.
        /// </summary>
        SharedConfigurationWarningsViewModel CreateSharedConfigurationWarningsViewModel(
            LoadSharedConfigResult loadResult, bool cacheFilesExist);
        /// <summary>
        /// Builds a warnings view model with no load result supplied.
        /// </summary>
        SharedConfigurationWarningsViewModel CreateSharedConfigurationWarningsViewModel();
    }
}
