using System;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.DataTypes.Video
{
    /// <summary>
    /// How a video is to be streamed and decoded.
    /// </summary>
    public class VideoConfiguration
    {
        public VideoConfiguration(PipelineType pipelineType, ProtocolType streamingMethod = ProtocolType.Rtsp, bool useGpuDecode = false,
            ServerConnectionBandwidth connectionSpeed = ServerConnectionBandwidth.Broadband)
        {
            // In this short form, VideoQuality and Rotation take their enum defaults, QueryString
            // is empty, AspectRatioMode is Aware, every flag is false and RtpLiveLatencyMs is 0.
            PipelineType = pipelineType;
            StreamingMethod = streamingMethod;
            UseGpuDecode = useGpuDecode;
            ConnectionSpeed = connectionSpeed;
        }

        /// <summary>
        /// A cell's video: the stream quality and protocol asked for, how the picture is shown and
        /// which overlays are drawn.
        /// </summary>
        public VideoConfiguration(PipelineType pipelineType, VideoQuality videoQuality, ServerConnectionBandwidth connectionSpeed,
            ProtocolType protocol, VideoRotation rotation, bool forceDowngrade, Func<string> authTokenProvider = null,
            string queryString = "", bool useGpuDecode = true, VideoAspectRatioMode aspectRatioMode = VideoAspectRatioMode.Aware,
            bool useTranscodedStreams = false, bool showTopOverlayBar = false, bool useLiveLabelForTimestamp = false,
            bool showSimpleMotionOverlay = false, bool showAnalyticsDrawingDataOverlay = false, bool showLatencyMeasurementTool = false,
            bool showAdvancedAnalyticsActiveOverlays = false, bool showAdvancedAnalyticsBoundingBoxes = false,
            bool showAdvancedAnalyticsDetectionZones = false, bool showAdvancedAnalyticsCountingLines = false,
            bool showAdvancedAnalyticsCountingLineCounts = false, bool isTranscodedStream = false, bool useFixedLatency = false,
            uint rtpLiveLatencyMs = 0, (bool Enabled, double NormalRangeLowerBound, double NormalRangeUpperBound) thermalEtdConfig = default)
            : this(pipelineType, protocol, useGpuDecode, connectionSpeed)
        {
            // Pipeline, protocol, GPU decode and speed were already set by the chained short form.
            // Here useGpuDecode defaults to true, but there it defaults to false.
            VideoQuality = videoQuality;
            Rotation = rotation;
            ForceDowngrade = forceDowngrade;
            AuthTokenProvider = authTokenProvider;
            // A null query string is stored as empty, so readers never see null.
            QueryString = queryString ?? string.Empty;
            AspectRatioMode = aspectRatioMode;
            UseTranscodedStreams = useTranscodedStreams;
            ShowTopOverlayBar = showTopOverlayBar;
            UseLiveLabelForTimestamp = useLiveLabelForTimestamp;
            ShowSimpleMotionOverlay = showSimpleMotionOverlay;
            ShowAnalyticsDrawingDataOverlay = showAnalyticsDrawingDataOverlay;
            ShowLatencyMeasurementTool = showLatencyMeasurementTool;
            ShowAdvancedAnalyticsActiveOverlays = showAdvancedAnalyticsActiveOverlays;
            ShowAdvancedAnalyticsBoundingBoxes = showAdvancedAnalyticsBoundingBoxes;
            ShowAdvancedAnalyticsDetectionZones = showAdvancedAnalyticsDetectionZones;
            ShowAdvancedAnalyticsCountingLines = showAdvancedAnalyticsCountingLines;
            ShowAdvancedAnalyticsCountingLineCounts = showAdvancedAnalyticsCountingLineCounts;
            IsTranscodedStream = isTranscodedStream;
            UseFixedLatency = useFixedLatency;
            // Unsigned, so never negative. 0 is its default.
            RtpLiveLatencyMs = rtpLiveLatencyMs;
            // The default value gives Enabled false and both bounds 0.
            ThermalEtdConfig = thermalEtdConfig;
        }

        public PipelineType PipelineType { get; }

        public VideoQuality VideoQuality { get; }

        public VideoRotation Rotation { get; }

        public bool ForceDowngrade { get; }

        /// <summary>
        /// Null when no provider was passed.
        /// </summary>
        public Func<string> AuthTokenProvider { get; }

        /// <summary>
        /// This initializer covers the short form. The long form replaces it, with null mapped to
        /// empty.
        /// </summary>
        public string QueryString { get; } = string.Empty;

        /// <summary>
        /// Aware unless the long form passes another mode.
        /// </summary>
        public VideoAspectRatioMode AspectRatioMode { get; } = VideoAspectRatioMode.Aware;

        public bool UseTranscodedStreams { get; }

        public bool ShowTopOverlayBar { get; }

        public bool UseLiveLabelForTimestamp { get; }

        public bool ShowSimpleMotionOverlay { get; }

        public bool ShowAnalyticsDrawingDataOverlay { get; }

        public bool ShowLatencyMeasurementTool { get; }

        public bool ShowAdvancedAnalyticsActiveOverlays { get; }

        public bool ShowAdvancedAnalyticsBoundingBoxes { get; }

        public bool ShowAdvancedAnalyticsDetectionZones { get; }

        public bool ShowAdvancedAnalyticsCountingLines { get; }

        public bool ShowAdvancedAnalyticsCountingLineCounts { get; }

        public bool IsTranscodedStream { get; }

        public bool UseFixedLatency { get; }

        public uint RtpLiveLatencyMs { get; }

        public (bool Enabled, double NormalRangeLowerBound, double NormalRangeUpperBound) ThermalEtdConfig { get; }

        /// <summary>
        /// Comes from streamingMethod or protocol. The short form gives Rtsp when none is passed.
        /// </summary>
        public ProtocolType StreamingMethod { get; }

        public bool UseGpuDecode { get; }

        /// <summary>
        /// Broadband when the short form gets no speed. The long form must be given one.
        /// </summary>
        public ServerConnectionBandwidth ConnectionSpeed { get; }
    }
}
