#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.IPC.Services {
  /// <summary>
  /// Allows the host to load a new plugin.
  /// Must return to gauruntee the plugin has finished loading and
  /// prevent multiple from loading at the same time.
  /// </summary>
  public static class PluginService
  {
    /// <summary>
    /// This string is sent on the wire as the first half of every call path
    /// ("/&lt;service&gt;/&lt;method&gt;"). Client and server only find each other if both use
    /// exactly the same value. Renaming it, or the namespace it mirrors, breaks every plugin or
    /// host built against the old name, even if nothing else changes.
    /// </summary>
    static readonly string __ServiceName = "Dranetia.Phoenix.PluginHost.IPC.Services.PluginService";

    /// <summary>
    /// Each marshaller turns a protobuf message into bytes with ToByteArray and back with the
    /// type's Parser. Bytes that do not parse as the expected message throw during deserialization,
    /// so the call fails instead of handing a half-built message to a handler. There is one
    /// marshaller per message type, shared by every method that uses that type, so editing one
    /// changes all of those methods at once.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest> __Marshaller_LoadPluginRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest.Parser.ParseFrom);
    /// <summary>
    /// Response is the reply type for nine of the eleven methods. A change to how it is serialized
    /// therefore reaches almost the whole contract, not just one call.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Marshaller_Response = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Response.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest> __Marshaller_SwitchWindowRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest.Parser.ParseFrom);
    /// <summary>
    /// The bare Request message is the argument for GetScreenshot, RunApplication, GetPluginState,
    /// Logout, PushPluginDetections and Shutdown. Those calls carry no method-specific fields in
    /// their request, so they are told apart only by the method name in the call path.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request> __Marshaller_Request = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Request.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> __Marshaller_GetScreenshotResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> __Marshaller_GetPluginStateResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest> __Marshaller_SetPluginStateRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest> __Marshaller_LoginRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest.Parser.ParseFrom);
    /// <summary>
    /// PluginStartUpInfo is only ever a streamed reply. It is never a request or a unary result.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> __Marshaller_PluginStartUpInfo = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest> __Marshaller_SetDataSourceRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest.Parser.ParseFrom);

    /// <summary>
    /// The string "LoadPlugin" is the wire method name and must match the server's registration
    /// character for character, including case. Renaming the C# field is harmless, but changing
    /// this literal breaks compatibility with already-deployed plugins.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_LoadPlugin = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LoadPlugin",
        __Marshaller_LoadPluginRequest,
        __Marshaller_Response);

    /// <summary>
    /// Uses the shared Response marshaller on the reply side, the same as LoadPlugin. Only the
    /// request type differs between the two.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_SwitchWindow = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SwitchWindow",
        __Marshaller_SwitchWindowRequest,
        __Marshaller_Response);

    /// <summary>
    /// The request is the shared empty-purpose Request, and the reply is its own
    /// GetScreenshotResponse type. Screenshot data therefore travels only in the reply.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> __Method_GetScreenshot = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetScreenshot",
        __Marshaller_Request,
        __Marshaller_GetScreenshotResponse);

    /// <summary>
    /// Has the same request and reply types as Logout and Shutdown. The three differ only by the
    /// name string, so a copied name here would route the call to the wrong handler without any
    /// type error.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_RunApplication = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RunApplication",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// The state is read with the generic Request and returned in GetPluginStateResponse. Writing
    /// it back goes through SetPluginState with its own request type, so the read and write shapes
    /// are separate messages.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> __Method_GetPluginState = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetPluginState",
        __Marshaller_Request,
        __Marshaller_GetPluginStateResponse);

    /// <summary>
    /// This is the write half of the state pair. Its reply is the generic Response, not the state
    /// itself.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_SetPluginState = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetPluginState",
        __Marshaller_SetPluginStateRequest,
        __Marshaller_Response);

    /// <summary>
    /// LoginRequest is the only request type dedicated to session changes. Logout reuses the
    /// generic Request.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_Login = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Login",
        __Marshaller_LoginRequest,
        __Marshaller_Response);

    /// <summary>
    /// Logout has the same types as Shutdown. Keep the name string distinct, because it alone
    /// decides which handler runs.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_Logout = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Logout",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// This is the only streaming method in the contract. Unlike the others, the server writes any
    /// number of PluginStartUpInfo messages to one open call until it returns or the call is
    /// cancelled. Changing the MethodType on one side only makes the call fail at runtime, not at
    /// compile time, because both sides still build.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> __Method_PushPluginDetections = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "PushPluginDetections",
        __Marshaller_Request,
        __Marshaller_PluginStartUpInfo);

    /// <summary>
    /// The server-side comment gives the host a possible 5-second window to kill the plugin.
    /// Nothing in this file enforces that; any limit has to be set by the caller, for example
    /// through the deadline argument.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_Shutdown = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Shutdown",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// SetDataSourceRequest is used by this method only.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_SetDataSource = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetDataSource",
        __Marshaller_SetDataSourceRequest,
        __Marshaller_Response);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // This takes the first service declared in the reflection file descriptor. It stays correct
      // only while PluginService is the first, or only, service in that file. If another service
      // is declared ahead of it, this silently returns the wrong descriptor rather than failing.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Server-side handler interface for PluginService</summary>
    public interface IPluginService
    {
      /// <summary>
      /// Ready Check
      /// Loads the plugin into the plugin host process.  This must return
      /// before the plugin itself is considered fully loaded.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadPlugin(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Tells a plugin to switch windows
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SwitchWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Image capture
      /// Media plugins like phoenix-web and phoenix-web2 need support for screenshots.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> GetScreenshot(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Host-to-Plugin services
      /// Runs a new plugin in a new application (process).
      /// This is done in a synchronous way. Any error code indicates the plugin failed
      /// and the plugin should be discarded.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RunApplication(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Gets the current plugin state (used for Media Renderer plugins for setting location hash)
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> GetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Sets the plugin state (used for Media Renderer plugins for restoring from location hash)
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Login
      /// This tells the plugin that the user has logged in and provides the new session token
      /// (which should not be used for external communication)
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> Login(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Logout
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> Logout(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      // Plugin-to-Host services
      // This call sends the plugin detections, which include the CTR and any other
      // details that would be required to start the plugin.
      /// <summary>
      /// Establishes the detection push stream.
      /// </summary>
      global::System.Threading.Tasks.Task PushPluginDetections(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::IServerStreamWriter<global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> responseStream, grpc::ServerCallContext context);

      /// <summary>
      /// Host-to-Plugin services
      /// Plugins generally must shut themselves down upon reciept of this notification.
      /// The host may decide to kill a plugin if it does not receive this notification within
      /// 5 seconds.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> Shutdown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Tells the plugin to send alarms / events to a new source.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetDataSource(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::ServerCallContext context);
    }

    /// <summary>Client-side stub interface for PluginService</summary>
    public interface IPluginServiceClient
    {
      /// <summary>
      /// Each RPC appears on this interface as four members: blocking and async, each with both the
      /// loose-argument form and the CallOptions form. Adding a method to the contract means adding
      /// all four here and in PluginServiceClient, or the class no longer satisfies the interface.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadPlugin(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadPlugin(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadPluginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadPluginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SwitchWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SwitchWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SwitchWindowAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SwitchWindowAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse GetScreenshot(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse GetScreenshot(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> GetScreenshotAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> GetScreenshotAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RunApplication(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RunApplication(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RunApplicationAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RunApplicationAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse GetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse GetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> GetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> GetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Login(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Login(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Logout(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Logout(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LogoutAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LogoutAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      /// <summary>
      /// The streaming call has no blocking form. The caller always gets an
      /// AsyncServerStreamingCall and reads messages from its ResponseStream.
      /// </summary>
      grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> PushPluginDetections(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> PushPluginDetections(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Shutdown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Shutdown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ShutdownAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ShutdownAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetDataSource(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetDataSource(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetDataSourceAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetDataSourceAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::CallOptions options);
    }

    /// <summary>Client for PluginService</summary>
    public class PluginServiceClient : ChannelClientBase, IPluginServiceClient
    {
      /// <summary>Creates a new client for PluginService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public PluginServiceClient(grpc::Channel channel) : base(channel)
      {
      }

      /// <summary>
      /// Ready Check
      /// Loads the plugin into the plugin host process.  This must return
      /// before the plugin itself is considered fully loaded.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadPlugin(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The headers, deadline and token are folded into one CallOptions, so both overloads
        // behave identically. A null deadline means the call has no time limit and can wait
        // indefinitely on a plugin that never answers. Deadlines are compared as points in time,
        // so pass a UTC value.
        return LoadPlugin(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Ready Check
      /// Loads the plugin into the plugin host process.  This must return
      /// before the plugin itself is considered fully loaded.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadPlugin(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::CallOptions options)
      {
        // BlockingUnaryCall holds the calling thread until the plugin replies or the call fails. A
        // non-OK status surfaces as an RpcException rather than as a Response. Calling this from a
        // UI thread freezes that thread for as long as the plugin takes to load.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_LoadPlugin, options), request);
      }
      /// <summary>
      /// Ready Check
      /// Loads the plugin into the plugin host process.  This must return
      /// before the plugin itself is considered fully loaded.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadPluginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the same folding into CallOptions as the blocking form. Only the way the result
        // is delivered differs.
        return LoadPluginAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Ready Check
      /// Loads the plugin into the plugin host process.  This must return
      /// before the plugin itself is considered fully loaded.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadPluginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest request, grpc::CallOptions options)
      {
        // This returns as soon as the call has started. Failures surface as RpcException when
        // ResponseAsync is awaited, not here. The returned call object should be disposed once
        // finished so that its resources are released, and disposing it before completion cancels
        // the call.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_LoadPlugin, options), request);
      }
      /// <summary>
      /// Tells a plugin to switch windows
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SwitchWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // A null deadline leaves a window switch waiting for as long as the plugin takes.
        return SwitchWindow(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Tells a plugin to switch windows
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SwitchWindow(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::CallOptions options)
      {
        // This blocks the calling thread until the plugin has handled the switch or the call fails
        // with an RpcException.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SwitchWindow, options), request);
      }
      /// <summary>
      /// Tells a plugin to switch windows
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SwitchWindowAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of the async call and maps directly onto CallOptions.
        return SwitchWindowAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Tells a plugin to switch windows
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SwitchWindowAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest request, grpc::CallOptions options)
      {
        // This returns immediately. Any error appears only when the awaited response completes.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SwitchWindow, options), request);
      }
      /// <summary>
      /// Image capture
      /// Media plugins like phoenix-web and phoenix-web2 need support for screenshots.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse GetScreenshot(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Screenshot replies can be larger than the other replies. Any message-size limits
        // configured on the channel apply to this call.
        return GetScreenshot(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Image capture
      /// Media plugins like phoenix-web and phoenix-web2 need support for screenshots.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse GetScreenshot(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This blocks until the whole image reply has arrived and been parsed.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetScreenshot, options), request);
      }
      /// <summary>
      /// Image capture
      /// Media plugins like phoenix-web and phoenix-web2 need support for screenshots.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> GetScreenshotAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form. The deadline, if given, covers the capture and the
        // transfer together.
        return GetScreenshotAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Image capture
      /// Media plugins like phoenix-web and phoenix-web2 need support for screenshots.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse> GetScreenshotAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns at once. The image is available only through ResponseAsync.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetScreenshot, options), request);
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Runs a new plugin in a new application (process).
      /// This is done in a synchronous way. Any error code indicates the plugin failed
      /// and the plugin should be discarded.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RunApplication(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Per the contract comment, any error means the plugin should be discarded. A failure
        // reaches the caller as an RpcException, not as a Response.
        return RunApplication(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Runs a new plugin in a new application (process).
      /// This is done in a synchronous way. Any error code indicates the plugin failed
      /// and the plugin should be discarded.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RunApplication(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This blocks until the new process reports back. A missing deadline lets a plugin that
        // hangs during start-up hold the caller forever.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_RunApplication, options), request);
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Runs a new plugin in a new application (process).
      /// This is done in a synchronous way. Any error code indicates the plugin failed
      /// and the plugin should be discarded.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RunApplicationAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of the async start call.
        return RunApplicationAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Runs a new plugin in a new application (process).
      /// This is done in a synchronous way. Any error code indicates the plugin failed
      /// and the plugin should be discarded.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RunApplicationAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns once the call is started. Whether the plugin started is known only after
        // ResponseAsync completes without throwing.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_RunApplication, options), request);
      }
      /// <summary>
      /// Gets the current plugin state (used for Media Renderer plugins for setting location hash)
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse GetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This reads the current state through the generic Request. It pairs with SetPluginState
        // for restoring.
        return GetPluginState(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Gets the current plugin state (used for Media Renderer plugins for setting location hash)
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse GetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This blocks until the state reply arrives.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetPluginState, options), request);
      }
      /// <summary>
      /// Gets the current plugin state (used for Media Renderer plugins for setting location hash)
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> GetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of the async read.
        return GetPluginStateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Gets the current plugin state (used for Media Renderer plugins for setting location hash)
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse> GetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns immediately. The state comes from ResponseAsync.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetPluginState, options), request);
      }
      /// <summary>
      /// Sets the plugin state (used for Media Renderer plugins for restoring from location hash)
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This passes a state, typically one read earlier through GetPluginState, back to the
        // plugin.
        return SetPluginState(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Sets the plugin state (used for Media Renderer plugins for restoring from location hash)
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetPluginState(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::CallOptions options)
      {
        // This blocks until the plugin acknowledges the state.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetPluginState, options), request);
      }
      /// <summary>
      /// Sets the plugin state (used for Media Renderer plugins for restoring from location hash)
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of the async write.
        return SetPluginStateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Sets the plugin state (used for Media Renderer plugins for restoring from location hash)
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetPluginStateAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest request, grpc::CallOptions options)
      {
        // This returns at once. Completion of ResponseAsync is the acknowledgement.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetPluginState, options), request);
      }
      /// <summary>
      /// Login
      /// This tells the plugin that the user has logged in and provides the new session token
      /// (which should not be used for external communication)
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Login(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The token in LoginRequest is for use between host and plugin only, per the contract
        // comment above. Headers passed here travel alongside it as call metadata.
        return Login(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Login
      /// This tells the plugin that the user has logged in and provides the new session token
      /// (which should not be used for external communication)
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Login(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::CallOptions options)
      {
        // This blocks until the plugin has taken the new session.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Login, options), request);
      }
      /// <summary>
      /// Login
      /// This tells the plugin that the user has logged in and provides the new session token
      /// (which should not be used for external communication)
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of async login.
        return LoginAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Login
      /// This tells the plugin that the user has logged in and provides the new session token
      /// (which should not be used for external communication)
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoginAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest request, grpc::CallOptions options)
      {
        // This returns at once. The plugin has accepted the session only once ResponseAsync
        // completes.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Login, options), request);
      }
      /// <summary>
      /// Logout
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Logout(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Logout carries no fields of its own. The method name alone tells the plugin what
        // happened.
        return Logout(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Logout
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Logout(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This blocks until the plugin acknowledges the logout.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Logout, options), request);
      }
      /// <summary>
      /// Logout
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LogoutAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of async logout.
        return LogoutAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Logout
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LogoutAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns immediately. Any error shows when ResponseAsync is awaited.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Logout, options), request);
      }
      // Plugin-to-Host services
      // This call sends the plugin detections, which include the CTR and any other
      // details that would be required to start the plugin.
      /// <summary>
      /// Establishes the detection push stream.
      /// </summary>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> PushPluginDetections(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The deadline and token apply to the whole stream, not to each message. A deadline
        // therefore ends the stream when it passes, even if the plugin is still sending.
        return PushPluginDetections(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Establishes the detection push stream.
      /// </summary>
      public grpc::AsyncServerStreamingCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo> PushPluginDetections(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // The caller reads with ResponseStream.MoveNext until it returns false, which happens when
        // the server ends the call. Disposing the returned object cancels the stream. An error
        // status surfaces as an RpcException from MoveNext.
        return grpc::Calls.AsyncServerStreamingCall(CreateCall(__Method_PushPluginDetections, options), request);
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Plugins generally must shut themselves down upon reciept of this notification.
      /// The host may decide to kill a plugin if it does not receive this notification within
      /// 5 seconds.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Shutdown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // A deadline here is the caller's way to bound how long it waits for the plugin to confirm
        // shutdown. Without one, the wait has no limit.
        return Shutdown(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Plugins generally must shut themselves down upon reciept of this notification.
      /// The host may decide to kill a plugin if it does not receive this notification within
      /// 5 seconds.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Shutdown(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This blocks until the plugin replies. A plugin that exits before replying makes this
        // throw an RpcException instead of returning.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Shutdown, options), request);
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Plugins generally must shut themselves down upon reciept of this notification.
      /// The host may decide to kill a plugin if it does not receive this notification within
      /// 5 seconds.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ShutdownAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of async shutdown.
        return ShutdownAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Host-to-Plugin services
      /// Plugins generally must shut themselves down upon reciept of this notification.
      /// The host may decide to kill a plugin if it does not receive this notification within
      /// 5 seconds.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ShutdownAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns immediately, which lets the caller wait on ResponseAsync and its own timer
        // side by side.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Shutdown, options), request);
      }
      /// <summary>
      /// Tells the plugin to send alarms / events to a new source.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetDataSource(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This redirects where the plugin sends alarms and events. The reply says only whether the
        // plugin accepted the request.
        return SetDataSource(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Tells the plugin to send alarms / events to a new source.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetDataSource(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::CallOptions options)
      {
        // This blocks until the plugin has accepted the new source.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetDataSource, options), request);
      }
      /// <summary>
      /// Tells the plugin to send alarms / events to a new source.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetDataSourceAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This is the loose-argument form of the async redirect.
        return SetDataSourceAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Tells the plugin to send alarms / events to a new source.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetDataSourceAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest request, grpc::CallOptions options)
      {
        // This returns at once. The redirect is acknowledged only when ResponseAsync completes.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetDataSource, options), request);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(IPluginService serviceImpl)
    {
      // Every method must be added here to be served. A method left out is answered with an
      // unimplemented status, and the server gives no warning. Each handler delegate must match
      // its method's type: the streaming method needs the stream-writer signature. An exception
      // thrown by a handler reaches the client as an error status, not as a Response.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_LoadPlugin, serviceImpl.LoadPlugin)
          .AddMethod(__Method_SwitchWindow, serviceImpl.SwitchWindow)
          .AddMethod(__Method_GetScreenshot, serviceImpl.GetScreenshot)
          .AddMethod(__Method_RunApplication, serviceImpl.RunApplication)
          .AddMethod(__Method_GetPluginState, serviceImpl.GetPluginState)
          .AddMethod(__Method_SetPluginState, serviceImpl.SetPluginState)
          .AddMethod(__Method_Login, serviceImpl.Login)
          .AddMethod(__Method_Logout, serviceImpl.Logout)
          .AddMethod(__Method_PushPluginDetections, serviceImpl.PushPluginDetections)
          .AddMethod(__Method_Shutdown, serviceImpl.Shutdown)
          .AddMethod(__Method_SetDataSource, serviceImpl.SetDataSource).Build();
    }

    /// <summary>Creates a new client for PluginService</summary>
    public static PluginServiceClient NewClient(grpc::Channel channel)
    {
      // This is the same as calling the constructor. The channel is used as given, and its
      // lifetime stays with the caller.
      return new PluginServiceClient(channel);
    }

  }
}
#endregion
