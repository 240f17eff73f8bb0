/*
 * Serves gRPC calls in which a hosted plugin asks the host to change its container: drag and drop,
 * full screen, joystick input, playback, overlays, notification subscriptions and launching
 * content or data sources. Each handler turns protobuf request fields into host types such as
 * PlayParameter, start infos, Dock sides or UTC DateTimes. It then hands an action to the base
 * helpers SimpleResponse or CompositeResponse, and that action works on the assistant or plugin
 * resolved from the call context. The class keeps no state besides its logger, so per-plugin
 * settings live on the object that context yields. Some conversions run when the call arrives,
 * outside the action given to the helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Functional.Option;
using Grpc.Core;
using NodaTime;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Units;
using Dranetia.Phoenix.DataTypes.Plugins;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using static Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    /// <summary>
    /// One instance serves every call; which plugin a call belongs to is known only through the
    /// ServerCallContext passed to GetAssistant or GetPlugin.
    /// </summary>
    public class ContainerStateServiceImpl : HostServiceBase, IContainerStateService
    {
        /// <summary>
        /// Kept here as well as passed to the base, so handlers can log before building their
        /// response.
        /// </summary>
        private readonly ILogger _logger;
        public ContainerStateServiceImpl(IPluginPairContainer pairContainer, ILogger logger) : base(pairContainer, logger)
        {
            _logger = logger;
        }

        public Task<Response> EnableDragDrop(EnableDragDropRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants drag drop {request.IsEnabled}.");
            return SimpleResponse(() =>
            {
                GetAssistant(context).PluginWantsToBeADropTarget = request.IsEnabled;
            });
        }

        public Task<Response> EnableFullScreen(EnableFullScreenRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wantsfull screen {request.IsEnabled}.");
            return SimpleResponse(() =>
            {
                IPluginRequestAssistant assistant = GetAssistant(context);
                // Toggling is done only on a mismatch, so the request acts as a set rather than a
                // flip: asking for full screen while already full screen leaves the cell
                // unchanged.
                if (assistant.IsParentCellFullScreen != request.IsEnabled)
                {
                    assistant.ToggleFullScreenInParentCell();
                }
            });
        }

        public Task<Response> EnableJoystickMode(EnableJoystickModeRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants joystick input {request.IsEnabled}.");
            return SimpleResponse(() =>
            {
                GetAssistant(context).GivePluginJoystickInput = request.IsEnabled;
            });
        }

        public Task<Response> InitiateDataSources(InitiateDataSourcesRequest request, ServerCallContext context)
        {
            return SimpleResponse(() =>
            {
                // Each requested entry becomes a start info carrying only its unique identifier,
                // with no loop duration or play parameters, and all are launched in a single call.
                var dss = new List<IDataSourceStartInfo>();

                dss.AddRange(request.DataSources.DataSources_.Select(p => new DataSourceStartInfo(p.UniqueIdentifier)));
                GetAssistant(context).LaunchDataSources(dss);
            });
        }

        public Task<Response> LaunchContent(LaunchContentRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants to launch {request.Contents.Contents.Count} content");
            return SimpleResponse(() =>
            {
                // Every element of the request is deserialized and mapped to a cell start info;
                // AddRange enumerates the lazy Select at once, so an unsupported element throws
                // before the assistant's LaunchContent is reached and nothing from the batch is
                // launched.
                var launchContents = new List<ICellStartInfo>();
                launchContents.AddRange(
                    request.Contents.Contents.Select(x =>
                        {
                            LaunchContent content = x.Content.Deserialize();
                            if (content.IsPlugin())
                            {
                                string pluginId = string.Empty;
                                string pluginKey =  string.Empty;
                                // For a LaunchContentPlugin the type stays at default(PluginType)
                                // and no data source is attached; only the other plugin branch
                                // marks the type as Overlay.
                                PluginType type = default;
                                IDataSourceStartInfo dss = null;

                                if (content is LaunchContentPlugin)
                                {
                                    var launchPlugin = content as LaunchContentPlugin;
                                    pluginId = launchPlugin.PluginId;
                                    pluginKey = launchPlugin.PluginKey;
                                }
                                else
                                {
                                    // In this branch the same content object is read both as an
                                    // overlay plugin, for its id and key, and as a
                                    // LaunchDataSource, for the data source it should start on.
                                    var launchOverLay = content as LaunchOverlayPlugin;
                                    var ds = content as LaunchDataSource;
                                    type = PluginType.Overlay;
                                    pluginId = launchOverLay.PluginId;
                                    pluginKey = launchOverLay.PluginKey;
                               
                                    // A data source start info is attached to the overlay only
                                    // when DataSourceId has a value; otherwise the PluginStartInfo
                                    // gets a null data source.
                                    if (ds.DataSourceId.HasValue())
                                    {
                                        dss = new DataSourceStartInfo(ds.DataSourceId, ds.LoopDuration ?? TimeSpan.FromSeconds(0),
                                                                      GetPlayParameter(ds));
                                    }

                                }

                                // The cast to ICellStartInfo gives the lambda one return type
                                // shared with the DataSourceStartInfo branch below.
                                return (ICellStartInfo)new PluginStartInfo(pluginId, pluginKey, string.Empty, type, dss);
                            }


                            if (content is LaunchDataSource)
                            {
                                var ds = content as LaunchDataSource;
                                // A missing loop duration becomes zero seconds.
                                return new DataSourceStartInfo(ds.DataSourceId, ds.LoopDuration ?? TimeSpan.FromSeconds(0),
                                                               GetPlayParameter(ds));
                            }

                            // Content that is neither a plugin nor a LaunchDataSource ends the
                            // whole request here.
                            throw new  NotSupportedException();
                        }
                    ));
                GetAssistant(context).LaunchContent(launchContents);
            });
        }

        /// <summary>
        /// Derives playback from the launch request: speed is 1.0 when IsPlaying is set and 0
        /// otherwise, e.g. a paused source with a start time gives PlayParameter(0, start, now).
        /// </summary>
        private PlayParameter GetPlayParameter(LaunchDataSource lds)
        {
            double speed = lds.IsPlaying ? 1.0 : 0;
            if (lds.StartTimeUtc.HasValue)
            {
                // NodaTime's FromDateTimeUtc accepts only a DateTime whose Kind is Utc and throws
                // ArgumentException for any other kind.
                Instant start = NodaTime.Instant.FromDateTimeUtc(lds.StartTimeUtc.Value);
                // The end of the range is the current instant read when the launch is handled, so
                // the range runs from the requested start up to now.
                Instant end = NodaTime.SystemClock.Instance.GetCurrentInstant();
                return new PlayParameter(speed, start, end);
            }

            // Without a start time only the speed is set and the other PlayParameter members keep
            // their initializer defaults.
            return new PlayParameter { Speed = speed };

        }

        public Task<Response> Play(PlayRequest request, ServerCallContext context)
        {
            // The conversion runs when the call arrives, not inside the action given to
            // SimpleResponse.
            PlayParameter playParam = request.PlaybackState.ToPlayParameter();
            _logger.Debug($"Plugin wants to play at {playParam}.");
            return SimpleResponse(() => GetAssistant(context).Play(playParam)
            );
        }

        public Task<Response> Pause(Request request, ServerCallContext context)
        {
            _logger.Debug("Plugin requested to pause video stream");
            return SimpleResponse(() => GetAssistant(context).Pause());
        }

        public Task<Response> UnPause(Request request, ServerCallContext context)
        {
            _logger.Debug("Plugin requested to unpause video stream");
            return SimpleResponse(() => GetAssistant(context).UnPause());
        }

        public Task<Response> Seek(SeekRequest request, ServerCallContext context)
        {
            // The anchor is read as ticks (100 ns units) from the Unix epoch, so an anchor of
            // 10,000,000 seeks to one second after the epoch; LoadDataSourceAtTime instead uses
            // .NET ticks counted from year one.
            DateTime startTime = Instant.FromUnixTimeTicks(request.SeekState.Anchor).ToDateTimeUtc();
            _logger.Debug($"Plugin wants to seek at {startTime}");
            return SimpleResponse(() => GetAssistant(context).Seek(startTime));
        }

        public Task<Response> AdjustSpeed(SpeedAdjRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin requested to change the playback speed to {request.Speed}");
            return SimpleResponse(() => GetAssistant(context).AdjustSpeed(request.Speed));
        }

        public Task<Response> JumpToLive(Request request, ServerCallContext context)
        {
            _logger.Debug("Plugin requested to jump to live stream");
            return SimpleResponse(() => GetAssistant(context).JumpToLive());
        }

        public Task<Response> SetJoystickLimits(SetJoystickLimitsRequest request, ServerCallContext context)
        {
            _logger.Debug("Plugin sets joystick limits.");
            return SimpleResponse(() =>
            {
                // Limits are stored on the plugin from GetPlugin rather than on the assistant;
                // each of the four axes X, Y, Z and U gets its own Min/Max pair from the request.
                var plugin = GetPlugin(context);
                plugin.JoystickLimits.X = new Limit(request.JoystickLimits.Min.X, request.JoystickLimits.Max.X);
                plugin.JoystickLimits.Y = new Limit(request.JoystickLimits.Min.Y, request.JoystickLimits.Max.Y);
                plugin.JoystickLimits.Z = new Limit(request.JoystickLimits.Min.Z, request.JoystickLimits.Max.Z);
                plugin.JoystickLimits.U = new Limit(request.JoystickLimits.Min.U, request.JoystickLimits.Max.U);
            });
        }

        public Task<Response> SetOverlayAnchor(SetOverlayAnchorRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin sets overlay anchor {request.AnchorType} {request.Min} {request.Max} {request.Percentage}.");
            return SimpleResponse(() =>
            {
                // Starts as an empty Option, which is what reaches SetDockParameters when the
                // anchor type matches none of the four sides.
                Option<System.Windows.Controls.Dock> side = default(Option<System.Windows.Controls.Dock>);
                double percentage = request.Percentage;
                int min = request.Min;
                int max = request.Max;
                switch (request.AnchorType)
                {
                    case SetOverlayAnchorRequest.Types.AnchorType.TOP:
                        side = System.Windows.Controls.Dock.Top;
                        break;
                    case SetOverlayAnchorRequest.Types.AnchorType.RIGHT:
                        side = System.Windows.Controls.Dock.Right;
                        break;
                    case SetOverlayAnchorRequest.Types.AnchorType.BOTTOM:
                        side = System.Windows.Controls.Dock.Bottom;
                        break;
                    case SetOverlayAnchorRequest.Types.AnchorType.LEFT:
                        side = System.Windows.Controls.Dock.Left;
                        break;
                    default:
                        // An unrecognized anchor type clears the numbers as well, so the assistant
                        // receives (no side, 0, 0, 0) whatever min, max and percentage were sent;
                        // the chained assignment sets min, then max, then percentage.
                        percentage = max = min = 0;
                        break;
                }
                GetAssistant(context).SetDockParameters(side,percentage,min,max);
            });
        }

        public Task<Response> DrawOverlay(DrawOverlayRequest request, ServerCallContext context)
        {
           // The protobuf request is passed through unchanged; the assistant reads the overlay
           // description from it.
           return SimpleResponse(() => GetAssistant(context).DrawOverlay(request));
        }

        public Task<Response> UpdateOverlay(DrawOverlayRequest request, ServerCallContext context)
        {
            // Takes the same request type as DrawOverlay; only the assistant method called
            // differs.
            return SimpleResponse(() => GetAssistant(context).UpdateOverlay(request));
        }

        public Task<Response> RemoveOverlay(RemoveOverlayRequest request, ServerCallContext context)
        {
            return SimpleResponse(() => GetAssistant(context).RemoveOverlay(request.OverlayId));
        }

        public Task<Response> RemoveAllOverlays(Request request, ServerCallContext context)
        {
            return SimpleResponse(() => GetAssistant(context).RemoveAllOverlays());
        }

        public Task<Response> EnableVideoCellNotifications(VideoCellNotificationsRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants video cell notifications: {request.WantNotifications}");
            return SimpleResponse(() =>
            {
                IPluginRequestAssistant assistant = GetAssistant(context);
                //The plugin frame work expects the interval in milliseconds the bin is expected to place a message but we want a smaller interval to increase our chances of getting a message so divide in half.
                assistant.PlaybackStateTimeInterval = TimeSpan.FromMilliseconds(request.NotificationInterval / 2);
                // The interval is assigned before the flag is switched.
                assistant.GivePluginPlaybackStateNotifications = request.WantNotifications;
            });
        }
        public Task<Response> EnableCameraOnScreenNotifications(CameraOnScreenNotificationRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants camera on screen notifications: {request.WantNotifications}");
            return SimpleResponse(() =>
            {
                // Despite the camera-on-screen naming, this flag controls notifications about data
                // sources being added or removed.
                GetAssistant(context).GivePluginDataSourceAddRemoveNotifications =
                    request.WantNotifications;
            });
        }
        public Task<GetDataSourceIdsResponse> GetDataSourceIds(DataSourceNumber request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants to get ids for {request.Number}");
            return CompositeResponse<GetDataSourceIdsResponse>(response =>
            {
                // The container message is created before adding, so a number that matches no data
                // sources still yields an empty, non-null id list.
                response.DataSourceIds = new DataSourceIds();
                List<string> ids = GetAssistant(context).GetDatasourceIdsFromNumber(request.Number);
                response.DataSourceIds.Ids.Add(ids.Select(id => new DataSourceId {Id = id}));                
            });
        }

        public Task<Response> LoadDataSourceAtTime(LoadDataSourceAtTimeRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants to load {request.DataSourceId} at {request.StartTimeUtcTicks}");
            // Zero or negative ticks mean no start time was given, and the overload without a time
            // is used.
            if (request.StartTimeUtcTicks > 0)
            {
                // These are .NET DateTime ticks from year one, marked as UTC; a value above
                // DateTime.MaxValue.Ticks makes the constructor throw before SimpleResponse is
                // called.
                DateTime startTime = new DateTime(request.StartTimeUtcTicks, DateTimeKind.Utc);
                return SimpleResponse(() =>
                {
                    GetAssistant(context).SetDataSource(request.DataSourceId, startTime);
                });
            }
            else 
            {
                return SimpleResponse(() =>
                {
                    GetAssistant(context).SetDataSource(request.DataSourceId);
                });
            }
        }

        public Task<Response> ExitJoystickMode(
            ExitJoystickModeRequest request, ServerCallContext context)
        {
            _logger.Debug("Plugin is exiting joystick mode.");
            return SimpleResponse(() =>
            {
                // Unlike EnableJoystickMode with false, this calls a dedicated exit method on the
                // assistant instead of clearing the GivePluginJoystickInput flag.
                GetAssistant(context).ExitJoystickMode();
            });
        }
        public Task<Response> EnableVideoViewNotifications(VideoViewNotificationsRequest request, ServerCallContext context)
        {
            _logger.Debug($"Plugin wants video view notifications: {request.WantNotifications}");
            return SimpleResponse(() =>
            {
                var assistant = GetAssistant(context);
                // Only the subscription flag is set; unlike the video cell notifications, no
                // interval is taken from the request.
                assistant.GivePluginVideoViewNotifications = request.WantNotifications;
            });
        }
    }
}
