/*
 * Builds and exposes the protobuf file descriptor for the notification service. A static
 * constructor decodes an embedded Base64 byte block and passes it, together with the descriptors
 * of two dependency files, to FileDescriptor.FromGeneratedCode. The result is stored in a private
 * static field and read through the Descriptor property. Because the constructor reads
 * GenericReflection.Descriptor and MessagesReflection.Descriptor, those classes are initialized
 * first.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  /// <summary>Holder for reflection information generated from NotificationService.proto</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static partial class NotificationServiceReflection {
    #region Descriptor
    /// <summary>
    /// Assigned only in the static constructor, which the runtime runs before Descriptor is first
    /// read, so the getter needs no lazy or null check.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    /// <summary>
    /// If decoding or building the descriptor throws here, the runtime wraps it in a
    /// TypeInitializationException, and every later access to this class fails the same way.
    /// </summary>
    static NotificationServiceReflection() {
      // The serialized descriptor is stored as Base64 split into chunks and joined back into one
      // string before decoding; altering any chunk changes or corrupts the parsed descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat("ChlOb3RpZmljYXRpb25TZXJ2aWNlLnByb3RvEiVQZWxjby5QaG9lbml4LlBs",
            "dWdpbkhvc3QuSVBDLlNlcnZpY2VzGg1HZW5lcmljLnByb3RvGg5NZXNzYWdl",
            "cy5wcm90bzKwCQoTTm90aWZpY2F0aW9uU2VydmljZRJ9ChpQdXNoVGh1bWJu",
            "YWlsTm90aWZpY2F0aW9ucxIuLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5J",
            "UEMuU2VydmljZXMuUmVxdWVzdBotLlBlbGNvLlBob2VuaXguUGx1Z2luSG9z",
            "dC5JUEMuU2VydmljZXMuU3dpdGNoMAESegoTUHVzaERhdGFTb3VyY2VTaG93",
            "bhIuLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVx",
            "dWVzdBoxLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMu",
            "RGF0YVNvdXJjZTABEnwKFVB1c2hEYXRhU291cmNlUmVtb3ZlZBIuLlBlbGNv",
            "LlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVxdWVzdBoxLlBl",
            "bGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuRGF0YVNvdXJj",
            "ZTABEnsKEVB1c2hKb3lzdGlja0lucHV0Ei4uUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXF1ZXN0GjQuUGVsY28uUGhvZW5peC5Q",
            "bHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5Kb3lzdGlja0lucHV0MAESgAEKFFB1",
            "c2hEYXRhU291cmNlU3RhdGVzEi4uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0",
            "LklQQy5TZXJ2aWNlcy5SZXF1ZXN0GjYuUGVsY28uUGhvZW5peC5QbHVnaW5I",
            "b3N0LklQQy5TZXJ2aWNlcy5EYXRhU291cmNlU3RhdGUwARKVAQoeUHVzaFZp",
            "ZGVvVmlld1N0cmVhbUFzcGVjdFJhdGlvEi4uUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXF1ZXN0GkEuUGVsY28uUGhvZW5peC5Q",
            "bHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5WaWRlb1ZpZXdTdHJlYW1Bc3BlY3RS",
            "YXRpbzABEo8BChtQdXNoVmlkZW9WaWV3RGlnaXRhbFB0ekluZm8SLi5QZWxj",
            "by5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlcXVlc3QaPi5Q",
            "ZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlZpZGVvVmll",
            "d0RpZ2l0YWxQdHpJbmZvMAESfwoTUHVzaFZpZGVvVmlld1dpbmRvdxIuLlBl",
            "bGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVxdWVzdBo2",
            "LlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuVmlkZW9W",
            "aWV3V2luZG93MAESdQoUUHVzaERpbWVuc2lvbkNoYW5nZXMSLi5QZWxjby5Q",
            "aG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlcXVlc3QaKy5QZWxj",
            "by5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLk5vbmUwAWIGcHJv",
            "dG8z"));
      // Dependency descriptors are passed in the order this file imports them.
      // GeneratedClrTypeInfo with two nulls binds no CLR enum or message types directly to this
      // file's descriptor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor, global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null));
    }
    #endregion

  }
}

#endregion Designer generated code
