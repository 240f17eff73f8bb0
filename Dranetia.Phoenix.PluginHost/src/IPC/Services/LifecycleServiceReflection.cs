/*
 * Builds the file descriptor for LifecycleService.proto, which defines the OnPluginStartedRequest
 * and OnErrorRequest schemas and the service that LifeCycleService.Descriptor looks up. The static
 * constructor decodes embedded Base64 descriptor bytes and passes them to FromGeneratedCode
 * together with the GenericReflection and MessagesReflection descriptors it depends on. Reading
 * those Descriptor properties runs their static constructors first. Each message type is then
 * bound to its CLR class, parser and property names, and the message classes later read their
 * schemas from this descriptor by index.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {
#region Messages
/// <summary>Holder for reflection information generated from LifecycleService.proto</summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public static class LifecycleServiceReflection {
  #region Descriptor
  /// <summary>File descriptor for LifecycleService.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Set once in the static constructor, before any caller can reach it through Descriptor.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  static LifecycleServiceReflection() {
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChZMaWZlY3ljbGVTZXJ2aWNlLnByb3RvEiVQZWxjby5QaG9lbml4LlBsdWdp",
          "bkhvc3QuSVBDLlNlcnZpY2VzGg1HZW5lcmljLnByb3RvGg5NZXNzYWdlcy5w",
          "cm90byIsChZPblBsdWdpblN0YXJ0ZWRSZXF1ZXN0EhIKCmNsaWVudFBvcnQY",
          "ASABKAUiTQoOT25FcnJvclJlcXVlc3QSOwoFZXJyb3IYASABKAsyLC5QZWxj",
          "by5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLkVycm9yMvcCChBM",
          "aWZlQ3ljbGVTZXJ2aWNlEoEBCg9PblBsdWdpblN0YXJ0ZWQSPS5QZWxjby5Q",
          "aG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLk9uUGx1Z2luU3RhcnRl",
          "ZFJlcXVlc3QaLy5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZp",
          "Y2VzLlJlc3BvbnNlEmwKCU9uQ2xvc2luZxIuLlBlbGNvLlBob2VuaXguUGx1",
          "Z2luSG9zdC5JUEMuU2VydmljZXMuUmVxdWVzdBovLlBlbGNvLlBob2VuaXgu",
          "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVzcG9uc2UScQoHT25FcnJvchI1",
          "LlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuT25FcnJv",
          "clJlcXVlc3QaLy5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZp",
          "Y2VzLlJlc3BvbnNlYgZwcm90bzM="));
    // The dependency array supplies the files whose types this schema refers to, such as Request
    // and Response from GenericReflection; if one were left out, the cross-file type references
    // could not be resolved.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor, global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.OnPluginStartedRequest.Parser, new[]{ "ClientPort" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.OnErrorRequest.Parser, new[]{ "Error" }, null, null, null)
        }));
  }
  #endregion

}
#endregion
}

#endregion Designer generated code
