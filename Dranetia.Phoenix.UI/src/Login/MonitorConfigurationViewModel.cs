/*
 * Loads monitor configurations from a repository when constructed, keeping a clone in
 * _originalMonitorConfigs and exposing the repository's own collection through MonitorConfigs.
 * Assigning a new collection recomputes the bounding size of all monitors and the offset that
 * moves negative coordinates to zero, raising change notifications for bindings. Switching
 * SharedDisplay on forces every current configuration to accept all incoming video. Selecting a
 * connected remote-shared-display configuration fills in a formatted success message with its
 * decoder id.
 */
using System;
using System.Linq;
using System.Windows;

using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Login
{
    public class MonitorConfigurationViewModel : SeViewModelBase
    {
        private readonly IMonitorConfigRepository _monitorConfigRepository;
        private bool _sharedDisplay;
        /// <summary>
        /// Protected, so derived classes can read this clone to compare against or restore from the
        /// collection being edited.
        /// </summary>
        protected MonitorConfigCollection _originalMonitorConfigs;
        private MonitorConfigCollection _monitorConfigs;
        private MonitorConfig _selectedConfig;
        private string _decoderConnectedSuccessMessage;
        private Size _globalSpace;
        private Size _globalSpaceTransform;

        public MonitorConfigurationViewModel(IMonitorConfigRepository repo)
        {
            _monitorConfigRepository = repo;
            // Must run after the repository field is set, because CopyMonitorConfig reads it.
            CopyMonitorConfig();
        }

        public bool SharedDisplay
        {
            get => _sharedDisplay;

            set
            {
                // Only a true result from Set reaches the loop; turning the flag off leaves each
                // configuration's setting as it was.
                if (Set(ref _sharedDisplay, value))
                {
                    if (value)
                    {
                        // Affects only configurations present now; a collection assigned later
                        // through MonitorConfigs is not updated.
                        foreach (var monitorConfig in MonitorConfigs)
                        {
                            monitorConfig.AcceptAllIncomingVideo = true;
                        }
                    }
                }
            }
        }

        public MonitorConfigCollection MonitorConfigs
        {
            get => _monitorConfigs;

            set
            {
                // Reassigning the same instance skips both recalculation and notification.
                if (value != _monitorConfigs)
                {
                    _monitorConfigs = value;
                    // Runs before the MonitorConfigs notification, so GlobalSpace and
                    // GlobalSpaceTransform already match the new collection when listeners react.
                    CalculateGlobalSpace();
                    NotifyPropertyChanged(nameof(MonitorConfigs));
                }
            }
        }

        public MonitorConfig SelectedConfig
        {
            get => _selectedConfig;

            set
            {
                if (value != _selectedConfig)
                {
                    _selectedConfig = value;

                    // The message is never cleared, so choosing any other configuration leaves the
                    // previous text in place.
                    if (_selectedConfig != null && 
                        _selectedConfig.ConnectionOption == ConnectionOption.RemoteSharedDisplay &&
                        _selectedConfig.ConnectionState == ConnectionState.Connected)
                    {
                        DecoderConnectedSuccessMessage = string.Format(PhoenixStrings.DecoderConnectedSuccessfully, _selectedConfig.DecoderId);
                    }

                    NotifyPropertyChanged(nameof(SelectedConfig));
                }
            }
        }

        public string DecoderConnectedSuccessMessage
        {
            get => _decoderConnectedSuccessMessage;

            protected set
            {
                if (value != _decoderConnectedSuccessMessage)
                {
                    _decoderConnectedSuccessMessage = value;
                    NotifyPropertyChanged(nameof(DecoderConnectedSuccessMessage));
                }
            }
        }

        public Size GlobalSpace
        {
            get => _globalSpace;

            private set
            {
                if (value != _globalSpace)
                {
                    _globalSpace = value;
                    NotifyPropertyChanged(nameof(GlobalSpace));
                }
            }
        }

        public Size GlobalSpaceTransform
        {
            get => _globalSpaceTransform;

            private set
            {
                if (value != _globalSpaceTransform)
                {
                    _globalSpaceTransform = value;
                    NotifyPropertyChanged(nameof(GlobalSpaceTransform));
                }
            }
        }

        private void CalculateGlobalSpace()
        {
            // calculate boundaries within arrangement.
            var minX = MonitorConfigs.Select(m => m.Monitor.TopLeft.X).Min();
            // Min and Max throw InvalidOperationException on an empty sequence, so MonitorConfigs
            // must hold at least one configuration here.
            var maxX = MonitorConfigs.Select(m => m.Monitor.TopLeft.X + m.Monitor.Width).Max();
            var minY = MonitorConfigs.Select(m => m.Monitor.TopLeft.Y).Min();
            var maxY = MonitorConfigs.Select(m => m.Monitor.TopLeft.Y + m.Monitor.Height).Max();

            // the X/Y values assigned to monitors can be negative depending of their placement
            // in the monitor configuration, we need to get the delta.
            var x = Math.Abs(minX - maxX); //global width
            var y = Math.Abs(minY - maxY); // gobal height.
            this.GlobalSpace = new Size(x, y);
            // Example: monitors at X = -1920 and X = 0, each 1920 wide, give minX -1920 and maxX
            // 1920, so global width 3840 and xTransform 1920.
            var xTransform = minX < 0 ? Math.Abs(minX) : 0;
            var yTransform = minY < 0 ? Math.Abs(minY) : 0;
            this.GlobalSpaceTransform = new Size(xTransform, yTransform);
        }

        protected void CopyMonitorConfig()
        {
            // The clone is taken first; MonitorConfigs then refers to the repository's own
            // collection, so edits through it change that instance.
            _originalMonitorConfigs = (MonitorConfigCollection)_monitorConfigRepository.MonitorConfigCollection.Clone();
            MonitorConfigs = _monitorConfigRepository.MonitorConfigCollection;
        }
    }
}
