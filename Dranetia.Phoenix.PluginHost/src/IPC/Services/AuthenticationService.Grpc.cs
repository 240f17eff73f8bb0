#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.IPC.Services {
  // <summary>
  // Interface provided by plugin host to plugins
  // </summary>
  public static partial class AuthenticationService
  {
    /// <summary>
    /// This name is half of every call path, e.g.
    /// "/Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationService/GetAuthToken". The host and
    /// the plugins must agree on it exactly. Changing it on one side only makes every call fail as
    /// an unknown method.
    /// </summary>
    static readonly string __ServiceName = "Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationService";

    /// <summary>
    /// Each marshaller turns a message into bytes with ToByteArray and back with the type's Parser.
    /// If the bytes cannot be parsed, ParseFrom throws and the call fails rather than producing a
    /// partial message. The Request marshaller is shared by GetAuthToken, GetBaseUri and
    /// GetConnectedSystems.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request> __Marshaller_Request = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Request.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> __Marshaller_GetAuthTokenResponse = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> __Marshaller_GetBaseUriResponse = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest> __Marshaller_SetCredentialsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Marshaller_Response = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Response.Parser.ParseFrom);
    /// <summary>
    /// The response type must match the one the server returns for GetConnectedSystems. A mismatch
    /// shows up only as parse failures at run time, not at compile time.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> __Marshaller_ConnectedSystemsResponse = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse.Parser.ParseFrom);

    /// <summary>
    /// The method name string completes the call path. It has to match the name the server
    /// registers through BindService. The client and server both use this same field, so they stay
    /// in step as long as nobody edits just one copy.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> __Method_GetAuthToken = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAuthToken",
        __Marshaller_Request,
        __Marshaller_GetAuthTokenResponse);

    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> __Method_GetBaseUri = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetBaseUri",
        __Marshaller_Request,
        __Marshaller_GetBaseUriResponse);

    /// <summary>
    /// This is the only method whose request type is not the shared Request. That is why it gets
    /// its own request marshaller and returns the generic Response.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_SetCredentials = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetCredentials",
        __Marshaller_SetCredentialsRequest,
        __Marshaller_Response);

    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> __Method_GetConnectedSystems = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetConnectedSystems",
        __Marshaller_Request,
        __Marshaller_ConnectedSystemsResponse);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // This index assumes AuthenticationService is the first service declared in its proto file.
      // If another service is declared ahead of it, this returns the wrong descriptor without any
      // error.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationServiceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Client for AuthenticationService</summary>
    public class AuthenticationServiceClient : ChannelClientBase, IAuthenticationServiceClient
    {
      /// <summary>Creates a new client for AuthenticationService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public AuthenticationServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>
      /// Get current auth token
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse GetAuthToken(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The optional headers, deadline and token are packed into CallOptions so that both
        // overloads share one code path. A null deadline means the call has no time limit.
        return GetAuthToken(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get current auth token
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse GetAuthToken(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This blocks the calling thread until the host answers or the call ends. A non-OK status
        // is raised as an RpcException. Without a deadline in the options, a host that never
        // answers keeps the thread waiting.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetAuthToken, options), request);
      }
      /// <summary>
      /// Get current auth token
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> GetAuthTokenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAuthTokenAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get current auth token
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> GetAuthTokenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // This returns at once with a call object. The response, the status and the response
        // headers become available only when the call completes. A failed call raises an
        // RpcException when the response is awaited.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetAuthToken, options), request);
      }
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse GetBaseUri(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetBaseUri(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse GetBaseUri(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // The blocking form ties up the calling thread. Calling it from a thread that the host's
        // reply depends on can stall both sides.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetBaseUri, options), request);
      }
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> GetBaseUriAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetBaseUriAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> GetBaseUriAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // The asynchronous form still sends the shared Request type. Whatever selects the system
        // has to travel inside that message, since this method takes no separate system argument.
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetBaseUri, options), request);
      }
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetCredentials(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetCredentials(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetCredentials(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::CallOptions options)
      {
        // Sending credentials is a blocking call like the others. A failure to reach the host
        // surfaces as an RpcException, not as a value in the returned Response.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetCredentials, options), request);
      }
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetCredentialsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetCredentialsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetCredentialsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetCredentials, options), request);
      }
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse GetConnectedSystems(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetConnectedSystems(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse GetConnectedSystems(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        // The list comes back as one unary response, so the whole set of systems arrives in a
        // single message. An empty list is still a successful call.
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetConnectedSystems, options), request);
      }
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> GetConnectedSystemsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetConnectedSystemsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> GetConnectedSystemsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetConnectedSystems, options), request);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(IAuthenticationService serviceImpl)
    {
      // Every Method descriptor above must be registered here with the handler of the matching
      // signature. A method left out is rejected by the server as unimplemented, even though
      // clients can still call it. The order of the AddMethod calls does not matter.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_GetAuthToken, serviceImpl.GetAuthToken)
          .AddMethod(__Method_GetBaseUri, serviceImpl.GetBaseUri)
          .AddMethod(__Method_SetCredentials, serviceImpl.SetCredentials)
          .AddMethod(__Method_GetConnectedSystems, serviceImpl.GetConnectedSystems).Build();
    }

    /// <summary>
    /// This only wraps the given channel. The caller keeps ownership of the channel and must shut
    /// it down, and several clients may share one channel.
    /// </summary>
    public static AuthenticationServiceClient NewClient(grpc::Channel channel)
    {
        // Creating a client opens no connection by itself. Connection errors appear on the first
        // call made through it.
        return new AuthenticationServiceClient(channel);
    }
  }
}
#endregion
