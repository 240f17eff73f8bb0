/*
 * Builds, once per process, the protobuf file descriptor that the Request and Response classes
 * read their schemas from. The static constructor decodes an embedded Base64 string into
 * serialized descriptor bytes. FromGeneratedCode then builds the descriptor with no dependency
 * descriptors and binds each message to its CLR type and parser. Response's property names
 * DidSucceed and Message are listed in field order so reflection can map each field to a property.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {
#region Messages
/// <summary>Holder for reflection information generated from Generic.proto</summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public static class GenericReflection {
  #region Descriptor
  /// <summary>File descriptor for Generic.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned only in the static constructor, which runs before any code can read Descriptor, so
  /// readers never see it unset.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  static GenericReflection() {
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg1HZW5lcmljLnByb3RvEiVQZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBD",
          "LlNlcnZpY2VzIgkKB1JlcXVlc3QiLwoIUmVzcG9uc2USEgoKZGlkU3VjY2Vl",
          "ZBgBIAEoCBIPCgdtZXNzYWdlGAIgASgJYgZwcm90bzM="));
    // Request reads MessageTypes[0] and Response reads MessageTypes[1], so this list keeps Request
    // first and Response second; Request passes null for property names because it has no fields.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request), global::Dranetia.Phoenix.PluginHost.IPC.Services.Request.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Response), global::Dranetia.Phoenix.PluginHost.IPC.Services.Response.Parser, new[]{ "DidSucceed", "Message" }, null, null, null)
        }));
  }
  #endregion
}
#endregion
}

#endregion Designer generated code
