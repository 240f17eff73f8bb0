#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.IPC.Services {
  /// <summary>
  /// // Service for PluginHost server to send important data to client.
  /// // Message is sent as an event.
  /// </summary>
  public static class NotificationService
  {
    /// <summary>
    /// The full service name is sent as the path prefix of every call, so host and plugin must both
    /// use this exact string or calls fail with Unimplemented.
    /// </summary>
    static readonly string __ServiceName = "Dranetia.Phoenix.PluginHost.IPC.Services.NotificationService";

    /// <summary>
    /// Every marshaller pairs ToByteArray with the message's own parser, so both processes must be
    /// built from the same message definitions; a mismatch shows up as a parse failure or as
    /// silently dropped fields.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request> __Marshaller_Request = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Request.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> __Marshaller_Switch = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> __Marshaller_DataSource = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> __Marshaller_JoystickInput = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> __Marshaller_DataSourceState = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> __Marshaller_VideoViewStreamAspectRatio = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> __Marshaller_VideoViewDigitalPtzInfo = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> __Marshaller_VideoViewWindow = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow.Parser.ParseFrom);
    /// <summary>
    /// None carries no payload of its own here; receiving one on a stream is the notification
    /// itself, and the plugin has to query for the new dimensions separately if it needs them.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.None> __Marshaller_None = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.None.Parser.ParseFrom);

    /// <summary>
    /// Every method is server streaming: the plugin sends one Request and then reads any number of
    /// messages until the host completes the call or it is cancelled.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> __Method_PushThumbnailNotifications = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushThumbnailNotifications",
        __Marshaller_Request,
        __Marshaller_Switch);

    /// <summary>
    /// Shown and Removed use the same DataSource message and differ only by method name, so a
    /// reader cannot tell them apart from the payload alone.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> __Method_PushDataSourceShown = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushDataSourceShown",
        __Marshaller_Request,
        __Marshaller_DataSource);

    /// <summary>
    /// Keep the method name string unchanged; it is matched by name on the server side, not by the
    /// field name.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> __Method_PushDataSourceRemoved = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushDataSourceRemoved",
        __Marshaller_Request,
        __Marshaller_DataSource);

    /// <summary>
    /// Joystick input arrives on its own stream, so its ordering is not coordinated with any of the
    /// other notification streams.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> __Method_PushJoystickInput = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushJoystickInput",
        __Marshaller_Request,
        __Marshaller_JoystickInput);

    /// <summary>
    /// Data source states come on a stream separate from Shown and Removed, so a state can arrive
    /// before or after the matching Shown message.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> __Method_PushDataSourceStates = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushDataSourceStates",
        __Marshaller_Request,
        __Marshaller_DataSourceState);

    /// <summary>
    /// The aspect ratio is streamed per video view as changes happen, not delivered once.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> __Method_PushVideoViewStreamAspectRatio = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushVideoViewStreamAspectRatio",
        __Marshaller_Request,
        __Marshaller_VideoViewStreamAspectRatio);

    /// <summary>
    /// Digital PTZ info has its own stream, independent of the aspect ratio and window streams.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> __Method_PushVideoViewDigitalPtzInfo = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushVideoViewDigitalPtzInfo",
        __Marshaller_Request,
        __Marshaller_VideoViewDigitalPtzInfo);

    /// <summary>
    /// Window updates for a video view are pushed here, separate from the frame dimension changes
    /// further down.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> __Method_PushVideoViewWindow = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushVideoViewWindow",
        __Marshaller_Request,
        __Marshaller_VideoViewWindow);

    /// <summary>
    /// Dimension changes reuse None as the response type, so the stream only signals that a change
    /// happened.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.None> __Method_PushDimensionChanges = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.None>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushDimensionChanges",
        __Marshaller_Request,
        __Marshaller_None);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Services[0] ties this descriptor to the first service declared in the generated reflection
      // file; if another service is declared ahead of it in the same proto, this returns the wrong
      // service.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.NotificationServiceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Client for NotificationService</summary>
    public class NotificationServiceClient : ChannelClientBase, INotificationServiceClient
    {
      /// <summary>Creates a new client for NotificationService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public NotificationServiceClient(grpc::Channel channel) : base(channel)
      {
      }

      /// <summary>
      /// // Thumbanil Notification info to send
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> PushThumbnailNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The optional headers, deadline and token are folded into one CallOptions. A deadline
        // applies to the whole stream, so a short one ends a long-lived subscription.
        return PushThumbnailNotifications(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// // Thumbanil Notification info to send
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> PushThumbnailNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns as soon as the call starts; messages are read later from ResponseStream,
        // and the call should be disposed to release the stream when reading stops.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushThumbnailNotifications, options), request);
      }

      /// <summary>
      /// // Data Source Shown Notifcation info to send
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceShown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // With no deadline the stream stays open until the host ends it or the token is cancelled.
        return PushDataSourceShown(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// // Data Source Shown Notifcation info to send
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceShown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Each invocation opens an independent stream, so subscribing twice delivers every
        // notification twice.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushDataSourceShown, options), request);
      }

      /// <summary>
      /// // Data Source Removed Notifcation info to send
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceRemoved(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Same overload pattern as the other methods, so a cancelled token here ends only this
        // stream.
        return PushDataSourceRemoved(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// // Data Source Removed Notifcation info to send
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceRemoved(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Removal notices arrive on their own call, so a reader must subscribe to both Shown and
        // Removed to keep an accurate set of sources.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushDataSourceRemoved, options), request);
      }

      /// <summary>
      /// // Joystick update notification
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> PushJoystickInput(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Joystick streams can be high rate, and a slow reader holds up the host's writes on this
        // call.
        return PushJoystickInput(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// // Joystick update notification
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> PushJoystickInput(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Only this stream is created here; other notifications need their own calls.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushJoystickInput, options), request);
      }

      /// <summary>
      /// SDK sends update on data source state
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> PushDataSourceStates(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Headers passed here are sent once, when the stream opens.
        return PushDataSourceStates(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// SDK sends update on data source state
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> PushDataSourceStates(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // State updates are only seen while this call is open; nothing shown here replays earlier
        // states on reconnect.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushDataSourceStates, options), request);
      }

      /// <summary>
      /// SDK sends update on video view stream aspect ratio
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> PushVideoViewStreamAspectRatio(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Delegates to the CallOptions overload below.
        return PushVideoViewStreamAspectRatio(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// SDK sends update on video view stream aspect ratio
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> PushVideoViewStreamAspectRatio(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Starts the aspect ratio stream on the shared channel.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushVideoViewStreamAspectRatio, options), request);
      }
      /// <summary>
      /// Opens the digital PTZ stream for the view named in the request; the optional arguments are
      /// packed into CallOptions.
      /// </summary>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> PushVideoViewDigitalPtzInfo(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // A deadline given here bounds the whole PTZ stream, not each message.
        return PushVideoViewDigitalPtzInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// Overload for callers that already hold CallOptions.
      /// </summary>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> PushVideoViewDigitalPtzInfo(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Each call opens a separate PTZ stream; dispose it to close the stream.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushVideoViewDigitalPtzInfo, options), request);
      }

      /// <summary>
      /// Opens the video view window stream; the optional arguments are packed into CallOptions.
      /// </summary>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> PushVideoViewWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Same deadline rule as the other streams: it covers the stream's whole lifetime.
        return PushVideoViewWindow(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// Overload for callers that already hold CallOptions.
      /// </summary>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> PushVideoViewWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Starts the window stream; reading continues until the host completes it.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushVideoViewWindow, options), request);
      }

      /// <summary>
      /// Notification of new window size, position et al of the plugin host frame
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.None> PushDimensionChanges(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // A deadline or cancellation ends the only way the plugin learns of frame size changes.
        return PushDimensionChanges(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }

      /// <summary>
      /// Notification of new window size, position et al of the plugin host frame
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.None> PushDimensionChanges(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // Each message read from this stream means one dimension change.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushDimensionChanges, options), request);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(INotificationService serviceImpl)
    {
      // Each method descriptor is paired with the handler of the same name. Every method in
      // INotificationService must be registered here, or calls to it fail on the host with
      // Unimplemented.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_PushThumbnailNotifications, serviceImpl.PushThumbnailNotifications)
          .AddMethod(__Method_PushDataSourceShown, serviceImpl.PushDataSourceShown)
          .AddMethod(__Method_PushDataSourceRemoved, serviceImpl.PushDataSourceRemoved)
          .AddMethod(__Method_PushJoystickInput, serviceImpl.PushJoystickInput)
          .AddMethod(__Method_PushDataSourceStates, serviceImpl.PushDataSourceStates)
          .AddMethod(__Method_PushVideoViewStreamAspectRatio, serviceImpl.PushVideoViewStreamAspectRatio)
          .AddMethod(__Method_PushVideoViewDigitalPtzInfo, serviceImpl.PushVideoViewDigitalPtzInfo)
          .AddMethod(__Method_PushVideoViewWindow, serviceImpl.PushVideoViewWindow)
          .AddMethod(__Method_PushDimensionChanges, serviceImpl.PushDimensionChanges).Build();
    }

    /// <summary>Creates a new client for NotificationService</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    public static NotificationServiceClient NewClient(grpc::Channel channel)
    {
      // The client holds no state beyond the channel, so several clients can share one channel.
      return new NotificationServiceClient(channel);
    }

    /// <summary>
    /// Implemented on the host. Each handler keeps its stream open for as long as its Task runs,
    /// and completing the Task ends that stream for the plugin.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Writes to responseStream must not overlap; wait for each WriteAsync to finish before
        /// starting the next.
        /// </summary>
        global::System.Threading.Tasks.Task PushThumbnailNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// Watch context.CancellationToken so the handler exits when the plugin goes away.
        /// </summary>
        global::System.Threading.Tasks.Task PushDataSourceShown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// Shown and Removed are separate handlers, so each must be written to on its own.
        /// </summary>
        global::System.Threading.Tasks.Task PushDataSourceRemoved(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// A handler that returns early closes the joystick stream for this plugin.
        /// </summary>
        global::System.Threading.Tasks.Task PushJoystickInput(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// Exceptions thrown here reach the plugin as an error status on this stream only.
        /// </summary>
        global::System.Threading.Tasks.Task PushDataSourceStates(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// Same single-writer rule applies to every handler.
        /// </summary>
        global::System.Threading.Tasks.Task PushVideoViewStreamAspectRatio(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// One call per subscribing plugin; the handler may run concurrently for several plugins.
        /// </summary>
        global::System.Threading.Tasks.Task PushVideoViewDigitalPtzInfo(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// Window updates are written independently of the dimension stream.
        /// </summary>
        global::System.Threading.Tasks.Task PushVideoViewWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> responseStream, grpc::ServerCallContext context);
        /// <summary>
        /// Write a None for each change; the message carries no data.
        /// </summary>
        global::System.Threading.Tasks.Task PushDimensionChanges(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.None> responseStream, grpc::ServerCallContext context);
    }

    /// <summary>
    /// Lets callers substitute a test double for the generated client; every method has one
    /// overload taking separate arguments and one taking CallOptions.
    /// </summary>
    public interface INotificationServiceClient
    {
        /// <summary>
        /// Overloads mirror the concrete client.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> PushThumbnailNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch> PushThumbnailNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Shown and Removed share the DataSource type.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceShown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceShown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Separate call from Shown.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceRemoved(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> PushDataSourceRemoved(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Joystick stream.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> PushJoystickInput(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput> PushJoystickInput(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// State stream.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> PushDataSourceStates(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState> PushDataSourceStates(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Aspect ratio stream.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> PushVideoViewStreamAspectRatio(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio> PushVideoViewStreamAspectRatio(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Digital PTZ stream.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> PushVideoViewDigitalPtzInfo(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo> PushVideoViewDigitalPtzInfo(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Window stream.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> PushVideoViewWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow> PushVideoViewWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
        /// <summary>
        /// Dimension stream of None messages.
        /// </summary>
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.None> PushDimensionChanges(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
        grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.None> PushDimensionChanges(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
    }
  }
}
#endregion
