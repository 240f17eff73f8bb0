/*
 * Resolves a camera data source by ID, picks which of its video data interfaces (streams) a cell
 * should play, and builds the matching playback configuration. SetUpDataSource must run first: it
 * clears earlier state, fetches the data source and its thermal ETD settings, fills the
 * available-interface list from the chosen storage source, then runs the selection. Selection
 * reduces the requested quality to fit the connection bandwidth. It then follows a fallback chain
 * (secondary or tertiary to D1 to SIF to MJPEG) until something is picked or no MJPEG stream
 * exists. GetVideoConfiguration and GetResolution then read the selected DataSource and
 * interfaces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Core.Exceptions;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Utils;
using static Dranetia.Serenity.Resources.SerConstants;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellDataSourceHelper : ICellDataSourceHelper
    {
        private static readonly TimeSpan
            GET_DATASOURCE_LOG_THRESHOLD = TimeSpan.FromSeconds(1); // Any shorter and it might generate a lot of noise

        private readonly IConfigurationProvider _configProvider;
        private readonly ISerRepository _serRepository;
        private readonly IClipManager _clipManager;
        private readonly VideoQualityAdjuster _videoQualityAdjuster;

        /// <summary>
        /// Every interface the current data source offers for the chosen storage source; filled
        /// once per SetUpDataSource and exposed read-only through AvailableDataInterfaces.
        /// </summary>
        private readonly List<ISerDataInterface> _availableDataInterfaces;
        /// <summary>
        /// Interfaces chosen for playback, in priority order. Only AssignStandardDataInterfaces can
        /// add more than one entry; every other path adds one, or none for VideoQuality.None.
        /// </summary>
        private readonly List<ISerDataInterface> _selectedDataInterfaces;

        public CellDataSourceHelper(
            IConfigurationProvider configProvider,
            ISecurityManager securityManager,
            IClipManager clipManager)
        {
            _clipManager = clipManager;
            _configProvider = configProvider;
            _serRepository = securityManager.Repository;
            _videoQualityAdjuster = new VideoQualityAdjuster();

            _availableDataInterfaces = new List<ISerDataInterface>();
            _selectedDataInterfaces = new List<ISerDataInterface>();
        }

        public IReadOnlyList<ISerDataInterface> AvailableDataInterfaces => _availableDataInterfaces;

        public IReadOnlyList<ISerDataInterface> SelectedDataInterfaces => _selectedDataInterfaces;

        public ISerDataSource DataSource { get; private set; }

        /// <summary>
        /// Index 0 of the selection, or null when nothing is selected (for example after
        /// VideoQuality.None).
        /// </summary>
        public ISerDataInterface PrimaryDataInterface => SelectedDataInterfaces.FirstOrDefault();

        /// <summary>
        /// Index 1, which can only be non-null when the standard path added two or more RTSP
        /// interfaces.
        /// </summary>
        public ISerDataInterface SecondaryDataInterface => SelectedDataInterfaces.ElementAtOrDefault(1);

        /// <summary>
        /// Throws ArgumentException for a blank ID, DataSourceNotFoundException when the repository
        /// returns null, and DataInterfaceNotFoundException when no interfaces exist or none can be
        /// selected. After the first two checks pass, any of these failures leaves the selection
        /// empty, because Reset runs before the fetch.
        /// </summary>
        public async Task SetUpDataSource(
            string dataSourceId, 
            VideoQuality requestedQuality, 
            StorageSource dataStorageSource = StorageSource.Device,
            bool forceRefresh = false)
        {
            if (string.IsNullOrWhiteSpace(dataSourceId))
            {
                throw new ArgumentException($"{nameof(dataSourceId)} must have a value.");
            }

            // Clearing first stops a repeated setup from appending to the previous source's
            // interface lists.
            Reset();

            var sw = Stopwatch.StartNew();
            DataSource = await _serRepository.DataSources.GetDataSourceAsync(dataSourceId, forceRefresh);

            if (DataSource != null)
            {
                // Directly fetch thermal ETD configuration
                var thermalConfig = await ((await DataSource.GetDevice())?.GetSerThermalEtdConfigAsync() ?? Task.FromResult<ISerConfigThermalEtd>(null));

                // With no device or no thermal config, the tuple falls back to its default (false,
                // 0, 0), which GetVideoConfiguration passes on unchanged.
                ThermalEtdConfig = thermalConfig == null
                    ? default
                    : (thermalConfig.Enabled, thermalConfig.NormalRangeLowerBound, thermalConfig.NormalRangeUpperBound);
            }

            sw.Stop();
            // The timing includes the thermal config fetch, so a slow device call can trigger this
            // warning as well.
            if (sw.Elapsed > GET_DATASOURCE_LOG_THRESHOLD)
                Log.Warn($"Getting datasource with ID {dataSourceId} took {sw.ElapsedMilliseconds}ms.");

            if (DataSource == null)
            {
                throw new DataSourceNotFoundException();
            }

            // AddRange copies the interfaces into this helper's own list, so later changes to the
            // returned collection do not affect it.
            _availableDataInterfaces.AddRange(await GetDataInterfaceList(dataStorageSource));

            if (!_availableDataInterfaces.Any()) 
            {
                throw new DataInterfaceNotFoundException("No interfaces found for this data source.");
            }

            Log.Debug($"\"{DataSource.Name}\" Storage={dataStorageSource} {AvailableDataInterfaces?.Count} DataInterfaces, first={AvailableDataInterfaces?.FirstOrDefault()}");
            
            // Runs only once DataSource is non-null and at least one interface exists; the
            // selection methods read both without null checks.
            AssignDataInterfaces(requestedQuality);
        }

        /// <summary>
        /// Precondition: DataSource is set. An unrecognised storage source yields an empty list,
        /// which makes SetUpDataSource throw.
        /// </summary>
        protected async Task<IList<ISerDataInterface>> GetDataInterfaceList(StorageSource dataStorageSource)
        {
            switch (dataStorageSource)
            {
                // These three sources all read the interfaces straight from the data source
                // itself.
                case StorageSource.Device:
                case StorageSource.CplusCloud:
                case StorageSource.CameraOnly:
                    return DataSource.DataInterfaces;

                // Local-site recordings take their interfaces from any clip the clip manager
                // finds; with no clip, the list is empty.
                case StorageSource.LocalSite:
                    var clip = await _clipManager.GetAnyClipAsync(DataSource, dataStorageSource);
                    return clip?.SerClip?.DataInterfaces ?? new List<ISerDataInterface>();

                default:
                    return new List<ISerDataInterface>();
            }
        }


        /// <summary>
        /// Builds the decoder and overlay settings for the current selection. Protocol and pipeline
        /// come from the data source, bandwidth and latency from its site configuration, and
        /// display options from the user preferences. The auth token is passed as a lambda, so it
        /// is fetched when the player calls it, using the DataSource set at that moment. GPU
        /// decoding defaults to on when the ops-center setting is unset. The live-label timestamp
        /// is forced in high-density layouts.
        /// </summary>
        public VideoConfiguration GetVideoConfiguration(ICellParentTabViewModel parentTabViewModel,
            VideoRotation rotation, 
            bool forceDowngrade, 
            ISerPhxUserPreferences userPreferences, 
            bool showSimpleMotionOverlay,
            bool showAnalyticsDrawingDataOverlay,
            bool showLatencyMeasurementTool,
            bool showAdvancedAnalyticsActiveOverlays,
            bool showAdvancedAnalyticsBoundingBoxes,
            bool showAdvancedAnalyticsDetectionZones,
            bool showAdvancedAnalyticsCountingLines,
            bool showAdvancedAnalyticsCountingLineCounts)

        {
            if (DataSource == null)
            {
                Log.Debug("null DataSource");

                // Before a successful setup there is no site to read from, so a fixed
                // medium-quality RGB32 configuration is returned instead.
                return new VideoConfiguration(PipelineType.Rgb32, VideoQuality.Medium, ServerConnectionBandwidth.Medium, ProtocolType.All, VideoRotation.Normal, false);
            }

            // Sequence tabs add a query fragment to the stream request; any other tab, or a null
            // tab, adds nothing.
            var sequencingString = parentTabViewModel?.TabDefinition?.IsSequence == true ? "&sequencing=true" : string.Empty;
            var configModel = _configProvider.GetSystemConfiguration(DataSource.SystemId);
            var opsCenterConfiguration = _configProvider.GetOpsCenterConfiguration();
            var aspectRatioMode = CalculateAspectRatioMode(opsCenterConfiguration, parentTabViewModel);
            var isHighDensityLayout = parentTabViewModel.CurrentLayout?.IsHighDensityLayout() ?? false;
            return new VideoConfiguration(
                DataSource.DeviceInfo.PipelineType,
                parentTabViewModel.VideoQuality,
                configModel.ServerConnectionBandwidth,
                Protocol,
                rotation,
                forceDowngrade,
                () => _serRepository.GetAuthToken(DataSource.SystemId),
                sequencingString,
                opsCenterConfiguration.EnableGpuDecoding ?? true,
                aspectRatioMode,
                userPreferences.WANStreamingOption == WANStreamingOptions.TranscodedStreams,
                userPreferences.ShowTopOverlayBar,
                userPreferences.UseLiveLabelForTimestamp || isHighDensityLayout,
                showSimpleMotionOverlay,
                showAnalyticsDrawingDataOverlay,
                showLatencyMeasurementTool,
                showAdvancedAnalyticsActiveOverlays,
                showAdvancedAnalyticsBoundingBoxes,
                showAdvancedAnalyticsDetectionZones,
                showAdvancedAnalyticsCountingLines,
                showAdvancedAnalyticsCountingLineCounts,
                isTranscodedStream: PrimaryDataInterface?.IsTranscoded ?? false,
                configModel.UseFixedLatency,
                configModel.RtpLiveLatencyMs,
                ThermalEtdConfig);
        }

        /// <summary>
        /// Uses the primary interface when it reports both dimensions. Otherwise it takes the
        /// lowest-ordinal non-transcoded available interface that does, so a transcoded interface
        /// is only used when it is primary. With neither, Size.Empty is returned.
        /// </summary>
        public Size GetResolution()
        {
            ISerDataInterface interfaceForResolution = null;

            // Prefer primary data interface
            if (PrimaryDataInterface != null && PrimaryDataInterface.XResolution.HasValue &&
                PrimaryDataInterface.YResolution.HasValue)
            {
                interfaceForResolution = PrimaryDataInterface;
            }
            else
            {
                // Get the first available non-transcoded data interface with a resolution
                interfaceForResolution = AvailableDataInterfaces
                    .Where(i => !i.IsTranscoded && i.XResolution.HasValue && i.YResolution.HasValue)
                    .OrderBy(i => i.Ordinal)
                    .FirstOrDefault();
            }
            
            if (interfaceForResolution == null)
                return Size.Empty;

            // The values have already been checked for null
            return new Size(interfaceForResolution.XResolution.Value, interfaceForResolution.YResolution.Value);
        }

        /// <summary>
        /// True only when both sides exist and the data source's site configuration has the same Id
        /// as the one given.
        /// </summary>
        public bool IsConfigurationForDataSourceSite(SystemConfigurationModel systemConfigurationModel)
        {
            if (DataSource == null || systemConfigurationModel == null)
            {
                return false;
            }

            var systemConfiguration = _configProvider.GetSystemConfiguration(DataSource.SystemId);

            return systemConfiguration.Id == systemConfigurationModel.Id;
        }


        /// <summary>
        /// Casting never fails in C#, so an integer with no named enum member is mapped to Low
        /// through the IsDefined check; a value that matches a defined member passes through
        /// unchanged.
        /// </summary>
        public static ServerConnectionBandwidth ConvertIntToServerConnectionBandwidth(int bandwidth)
        {
            var converted = (ServerConnectionBandwidth)bandwidth;
            if (!Enum.IsDefined(typeof(ServerConnectionBandwidth), converted))
            {
                return ServerConnectionBandwidth.Low;
            }

            return converted;
        }

        /// <summary>
        /// Set only when a data source is found; (Enabled, lower bound, upper bound) of the
        /// device's normal thermal range.
        /// </summary>
        private (bool Enabled, double NormalRangeLowerBound, double NormalRangeUpperBound) ThermalEtdConfig { get; set; }

        /// <summary>
        /// Bandwidth comes from the data source's member when it has one, otherwise from its site
        /// configuration. The requested quality is first adjusted to that bandwidth, so the case
        /// taken below may differ from what the caller asked for.
        /// </summary>
        private void AssignDataInterfaces(VideoQuality requestedQuality)
        {
            var siteConfig = _configProvider.GetSystemConfiguration(DataSource.SystemId);
            var serverConnectionBandwidth = (DataSource.Member == null) ? siteConfig.ServerConnectionBandwidth : ConvertIntToServerConnectionBandwidth(DataSource.Member.Bandwidth);

            requestedQuality = _videoQualityAdjuster.AdjustQualityForBandwidth(serverConnectionBandwidth, requestedQuality);
            
            switch (requestedQuality)
            {
                case VideoQuality.Mjpeg:
                case VideoQuality.SameAsDevice:
                    AssignMjpegDataInterface();
                    break;
                case VideoQuality.SecondaryStream:
                    AssignSecondaryStreamDataInterface();
                    break;
                case VideoQuality.TertiaryStream:
                    AssignTertiaryStreamDataInterface();
                    break;
                case VideoQuality.D1:
                    AssignD1DataInterface();
                    break;
                case VideoQuality.Sif:
                    AssignSIFDataInterface();
                    break;
                // None leaves the selection empty, so PrimaryDataInterface is null.
                case VideoQuality.None:
                    break;
                // Every other quality takes all RTSP interfaces in priority order.
                default:
                    AssignStandardDataInterfaces();
                    break;
            }

            Log.Debug($"Primary={_selectedDataInterfaces.FirstOrDefault()} Secondary={_selectedDataInterfaces.ElementAtOrDefault(1)}");
        }

        /// <summary>
        /// Sort order: multicast first, then non-transcoded before transcoded, then by ordinal.
        /// Example: A (unicast, ordinal 0), B (multicast, transcoded) and C (multicast,
        /// non-transcoded, ordinal 1) come out as C, B, A.
        /// </summary>
        private List<ISerDataInterface> GetRtspInterfaces()
        {
            return AvailableDataInterfaces
                .Where(p => p.Protocol == StreamProtocol.Rtsp)
                .OrderByDescending(p => p.IsMulticast).ThenBy(p => p.IsTranscoded)
                .ThenBy(p => p.Ordinal)
                .ToList();
        }

        /// <summary>
        /// Filtering keeps the priority order from GetRtspInterfaces.
        /// </summary>
        private List<ISerDataInterface> GetUnicastRtspInterfaces()
        {
            return GetRtspInterfaces().Where(p => !p.IsMulticast).ToList();
        }

        private List<ISerDataInterface> GetMjpegInterfaces()
        {
            return AvailableDataInterfaces
                .Where(p => p.Protocol == StreamProtocol.Jpeg).ToList();
        }

        /// <summary>
        /// With All, multicast is allowed too. If either unicast flag is set, only unicast
        /// interfaces are offered. Any other value gives an empty list, which sends callers to
        /// their fallback.
        /// </summary>
        private List<ISerDataInterface> GetRtspInterfacesForProtocol(ProtocolType protocol)
        {
            if (protocol == ProtocolType.All)
            {
                return GetRtspInterfaces();
            }

            if (protocol.HasFlag(ProtocolType.UdpUnicast) || protocol.HasFlag(ProtocolType.TcpOnly))
            {
                return GetUnicastRtspInterfaces();
            }

            return new List<ISerDataInterface>();
        }

        /// <summary>
        /// Re-read from the site configuration on each access. For members whose API version is
        /// below SERENITY_VERSION_55, the desired flags are ANDed with the member's RTSP
        /// capability, which drops any protocol the member cannot serve.
        /// </summary>
        private ProtocolType Protocol
        {
            get
            {
                var protocol = _configProvider.GetSystemConfiguration(DataSource.SystemId).GetDesiredProtocol();

                // For older video stacks, we need to respect protocol capability.  Load Balancers support all protocols.
                if (DataSource.Member != null && DataSource.ApiVersion < SERENITY_VERSION_55)
                {
                    protocol &= DataSource.Member.RtspCapability;
                }

                return protocol;
            }
        }

        /// <summary>
        /// Selects every RTSP interface the protocol allows, so the first two become primary and
        /// secondary. With none it drops straight to MJPEG, skipping D1 and SIF.
        /// </summary>
        private void AssignStandardDataInterfaces()
        {
            var rtspInterfaces = GetRtspInterfacesForProtocol(Protocol);
            if (!rtspInterfaces.Any())
            {
                Log.Debug($"No RTSP interface found on the given datasource for {Protocol}. Using MJPEG.");
                AssignMjpegDataInterface();
                return;
            }

            _selectedDataInterfaces.AddRange(rtspInterfaces);
        }

        /// <summary>
        /// Picks only the interface whose ordinal is Secondary. If the allowed RTSP list is empty
        /// it goes straight to MJPEG; if the list has no secondary it goes to D1, which in turn can
        /// fall to SIF and then MJPEG.
        /// </summary>
        private void AssignSecondaryStreamDataInterface()
        {
            var rtspInterfaces = GetRtspInterfacesForProtocol(Protocol);
            if (!rtspInterfaces.Any())
            {
                Log.Debug($"No RTSP interface found on the given datasource for {Protocol}. Using MJPEG.");
                AssignMjpegDataInterface();
                return;
            }

            var secondaryInterface = rtspInterfaces.Find(i => i.Ordinal.Equals(StreamOrdinal.Secondary));
            if (secondaryInterface != null)
            {
                _selectedDataInterfaces.Add(secondaryInterface);
            }

            Log.Debug($"Ignoring primary interface in favor of {secondaryInterface}");
            
            // The selection was cleared by Reset, so an empty list here means no secondary
            // interface was found.
            if (!_selectedDataInterfaces.Any())
            {
                Log.Debug($"No secondary RTSP interface found on the given datasource for {Protocol}. Using D1.");
                AssignD1DataInterface();
            }
        }

        /// <summary>
        /// Same flow as the secondary case, matching StreamOrdinal.Tertiary and then falling back
        /// to D1.
        /// </summary>
        private void AssignTertiaryStreamDataInterface()
        {
            var rtspInterfaces = GetRtspInterfacesForProtocol(Protocol);
            if (!rtspInterfaces.Any())
            {
                Log.Debug($"No RTSP interface found on the given datasource for {Protocol}. Using MJPEG.");
                AssignMjpegDataInterface();
                return;
            }

            var tertiaryInterface = rtspInterfaces.Find(i => i.Ordinal.Equals(StreamOrdinal.Tertiary));
            if (tertiaryInterface != null)
            {
                _selectedDataInterfaces.Add(tertiaryInterface);
            }

            Log.Debug($"Ignoring primary and secondary interfaces in favor of {tertiaryInterface}");

            if (!_selectedDataInterfaces.Any())
            {
                Log.Debug($"No secondary RTSP interface found on the given datasource for {Protocol}. Using D1.");
                AssignD1DataInterface();
            }
        }

        /// <summary>
        /// Considers only allowed RTSP interfaces with D1 resolution and falls back to SIF when
        /// there are none.
        /// </summary>
        private void AssignD1DataInterface()
        {
            var interfaces = GetRtspInterfacesForProtocol(Protocol).Where(p => p.IsD1Resolution()).ToList();
            if (!interfaces.Any())
            {
                Log.Debug($"No D1 RTSP interface found on the given datasource for {Protocol}. Using SIF.");
                AssignSIFDataInterface();
                return;
            }

            // A transcoded match is chosen over the higher-ranked non-transcoded one.
            var dataInterface = CheckTranscodedInterface(interfaces);

            _selectedDataInterfaces.Add(dataInterface);
        }

        /// <summary>
        /// Considers only allowed RTSP interfaces with SIF resolution and falls back to MJPEG, the
        /// last step of the chain.
        /// </summary>
        private void AssignSIFDataInterface()
        {
            var interfaces = GetRtspInterfacesForProtocol(Protocol).Where(p => p.IsSIFResolution()).ToList();
            if (!interfaces.Any())
            {
                Log.Debug($"No SIF RTSP interface found on the given datasource for {Protocol}. Using MJPEG.");
                AssignMjpegDataInterface();
                return;
            }
            var dataInterface = CheckTranscodedInterface(interfaces);

            _selectedDataInterfaces.Add(dataInterface);
        }

        /// <summary>
        /// Precondition: the list is non-empty, which both callers check. It returns the first
        /// transcoded entry, and otherwise the first entry in RTSP priority order.
        /// </summary>
        private ISerDataInterface CheckTranscodedInterface(List<ISerDataInterface> interfaces)
        {
            var transcodedInterface = interfaces.FirstOrDefault(x => x.IsTranscoded);

            if (transcodedInterface != null)
            {
                return transcodedInterface;
            }

            Log.Debug(
                "No transcoded interface was available. Defaulting to an interface that matches the selected resolution.");
            // Reached only when no entry is transcoded, so this is the top-ranked multicast or
            // unicast match.
            return interfaces.First();
        }

        /// <summary>
        /// End of every fallback chain: it takes the first JPEG-protocol interface in available
        /// order, with no sorting. If there is none it throws, and the exception propagates out of
        /// SetUpDataSource.
        /// </summary>
        private void AssignMjpegDataInterface()
        {
            var availableInterfacesOfType = GetMjpegInterfaces();
            if (!availableInterfacesOfType.Any())
            {
                throw new DataInterfaceNotFoundException($"No MJPEG interface found on the given datasource.");
            }

            _selectedDataInterfaces.Add(availableInterfacesOfType.First());
        }

        /// <summary>
        /// DataSource is nulled together with the lists, so GetVideoConfiguration and
        /// IsConfigurationForDataSourceSite treat the helper as not set up until a fetch succeeds.
        /// </summary>
        private void Reset()
        {
            _availableDataInterfaces.Clear();
            DataSource = null;
            _selectedDataInterfaces.Clear();
        }

        /// <summary>
        /// In shared workstation mode the ops-center aspect ratio overrides the tab's own setting.
        /// </summary>
        private VideoAspectRatioMode CalculateAspectRatioMode(ConfigurationModel configModel, ICellParentTabViewModel parentTab)
        {
            return configModel.WorkstationMode == WorkstationModeOption.SharedMode
                ? configModel.SharedModeAspectRatioMode
                : parentTab.VideoAspectRatio;
        }
    }
}
