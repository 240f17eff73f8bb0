#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.IPC.Services {
  // <summary>
  // Interface provided by plugin host to plugins
  // </summary>
  public static partial class AuthenticationService
  {
    /// <summary>Interface for server-side implementations of AuthenticationService</summary>
    public interface IAuthenticationService
    {
      /// <summary>
      /// Get current auth token
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> GetAuthToken(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> GetBaseUri(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetCredentials(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::ServerCallContext context);
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> GetConnectedSystems(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);
    }

    /// <summary>Client-side interface for AuthenticationService</summary>
    public interface IAuthenticationServiceClient
    {
      /// <summary>
      /// Get current auth token
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse GetAuthToken(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Get current auth token
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse GetAuthToken(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      /// <summary>
      /// Get current auth token
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> GetAuthTokenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Get current auth token
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse> GetAuthTokenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse GetBaseUri(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse GetBaseUri(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> GetBaseUriAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Get base uri for given system
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse> GetBaseUriAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetCredentials(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetCredentials(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::CallOptions options);
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetCredentialsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Sets the credentials for a given system, forcing the plugin host to log us in
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetCredentialsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest request, grpc::CallOptions options);
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse GetConnectedSystems(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse GetConnectedSystems(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> GetConnectedSystemsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.Nullable<global::System.DateTime> deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken));
      /// <summary>
      /// Get list of systems the plugins will try to connect to
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse> GetConnectedSystemsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
    }

  }
}
#endregion
