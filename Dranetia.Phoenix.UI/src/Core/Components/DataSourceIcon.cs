/*
 * A control that keeps its DataSourceModel's IsAlarmActive and IsStreaming flags current by
 * registering itself with the workspace's on-screen data source manager and with the alerts
 * manager. Registration happens on Loaded, or when DataSourceModel changes while the control is
 * loaded. It is undone on Unloaded, or before switching to another model. _initializedWith records
 * which model the current registrations belong to, so a repeat call only refreshes the flags
 * instead of registering twice.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Core.Components
{
    public class DataSourceIcon : Control, IDataSourceFrameworkElement
    {
        public static readonly DependencyProperty DataSourceModelProperty =
            DependencyProperty.Register("DataSourceModel", typeof(DataSourceModel), typeof(DataSourceIcon), new FrameworkPropertyMetadata(null, DataSourceModelPropertyChanged));

        public static readonly DependencyProperty UseLightImageProperty =
            DependencyProperty.Register("UseLightImage", typeof(bool), typeof(DataSourceIcon), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Both managers are resolved once per instance at construction, from the shared view model
        /// locator.
        /// </summary>
        private readonly IAlertsManager _alertsManager = CommonViewModelLocator.Resolve<IAlertsManager>();
        private DataSourceModel _initializedWith;
        private readonly IWorkspaceManager _workspaceManager = CommonViewModelLocator.Resolve<IWorkspaceManager>();

        public DataSourceIcon()
        {
            Loaded += DataSourceIcon_Loaded;
            Unloaded += DataSourceIcon_Unloaded;
            PreviewMouseRightButtonUp += DataSourceIcon_PreviewMouseRightButtonUp;
        }

        private void DataSourceIcon_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        public DataSourceModel DataSourceModel
        {
            get => (DataSourceModel)GetValue(DataSourceModelProperty);
            set => SetValue(DataSourceModelProperty, value);
        }

        public bool UseLightImage
        {
            get => (bool)GetValue(UseLightImageProperty);
            set => SetValue(UseLightImageProperty, value);
        }

        /// <summary>
        /// Read through the workspace manager on each use rather than cached.
        /// </summary>
        private IOnScreenDataSourceManager OnScreenDataSourceManager => _workspaceManager.OnScreenDataSourceManager;

        [Conditional("DEBUG")]
        private void WriteDebugInfo()
        {
            // Use this to check how many times the methods are called in this type, preferably for DataSourceIcon's that aren't visible
            int alarmCount = _alertsManager.GetAlertStatusByDataSourceID(DataSourceModel.DataSourceID, DataSourceModel.SystemID).Alarms.Count;
            int streamCount = OnScreenDataSourceManager.GetStreamCount(DataSourceModel.DataSourceID);
        }

        private void DataSourceIcon_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
        }

        private void Initialize()
        {
            // A missing model, or a null or empty DataSourceID, returns before any registration or
            // flag update.
            if (DataSourceModel?.DataSourceID.IsNullOrEmpty() ?? true)
            {
                return;
            }
            if (_initializedWith == DataSourceModel)
            {
                // Registering for updates more than once would duplicate events and callbacks - instead, just update the properties on DataSourceModel
                UpdateDataSourceModelProperties();
                return;
            }
            // Registrations made for a different, earlier model are removed before the new model
            // registers.
            if ((_initializedWith != null) && (_initializedWith != DataSourceModel))
            {
                Uninitialize();
            }
            // The flags are filled from current state before registering, so they are correct
            // without waiting for a callback.
            UpdateDataSourceModelProperties();
            OnScreenDataSourceManager.RegisterForUpdates(this);
            _alertsManager.RegisterForAlarmUpdates(this);
            _initializedWith = DataSourceModel;
        }

        private void Uninitialize()
        {
            if (_initializedWith != null)
            {
                // Unregisters with the ID of the model that was registered, which may differ from
                // the DataSourceModel now set.
                OnScreenDataSourceManager.UnregisterForUpdates(this, _initializedWith.DataSourceID);
                _alertsManager.UnregisterForAlarmUpdates(this, _initializedWith.DataSourceID);
                _initializedWith = null;
            }
        }

        private void DataSourceIcon_Unloaded(object sender, RoutedEventArgs e)
        {
            Uninitialize();
        }

        private void UpdateDataSourceModelProperties()
        {
            if (DataSourceModel?.DataSourceID.HasValue() ?? false)
            {
                // An alarm is active when the alert status for this data source and system lists
                // at least one alarm; streaming means the on-screen manager reports the source as
                // on screen.
                DataSourceModel.IsAlarmActive = _alertsManager.GetAlertStatusByDataSourceID(DataSourceModel.DataSourceID, DataSourceModel.SystemID).Alarms.Count > 0;
                DataSourceModel.IsStreaming = OnScreenDataSourceManager.IsDataSourceOnScreen(DataSourceModel.DataSourceID);
            }
        }

        private void OnDataSourceModelPropertyChanged(DataSourceModel oldValue)
        {
            // While the control is unloaded nothing is registered here; the Loaded handler calls
            // Initialize with whatever model is set by then.
            if (IsLoaded)
            {
                Initialize();
            }
        }

        private static void DataSourceModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataSourceIcon this_)
            {
                this_.OnDataSourceModelPropertyChanged(e.OldValue as DataSourceModel);
            }
        }

        /// <summary>
        /// These explicit members hand the interface the control's own FrameworkElement values.
        /// </summary>
        bool IFrameworkElement.IsLoaded => IsLoaded;
        double IFrameworkElement.ActualWidth => ActualWidth;
        double IFrameworkElement.ActualHeight => ActualHeight;
        Dispatcher IFrameworkElement.Dispatcher => Dispatcher;
        Point IFrameworkElement.PointToScreen(Point point) => PointToScreen(point);
    }
}
