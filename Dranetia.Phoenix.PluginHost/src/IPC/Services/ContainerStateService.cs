/*
 * Builds the reflection metadata for a container-state IPC protocol and defines its first three
 * request messages, each carrying one boolean flag. A static constructor turns an embedded
 * serialized file descriptor into a FileDescriptor. It links that descriptor to two dependency
 * descriptors and registers a CLR type, parser and property names for every message in the file.
 * Each message class reaches its own MessageDescriptor by position in that shared descriptor, so
 * the reflection class must initialize before any message Descriptor is read. The order of entries
 * in the type-info list must also match the order of messages in the serialized data. The message
 * classes encode, decode, compare, hash and merge their flag by proto3 rules, where a false value
 * is treated as absent and never written.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  /// <summary>Holder for reflection information generated from ContainerStateService.proto</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class ContainerStateServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for ContainerStateService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property triggers the static constructor first, so callers always see the
      // fully built descriptor rather than null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once, in the static constructor; every message Descriptor getter below reads
    /// through it.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first access to any static member, which makes the
    /// one-time descriptor build safe to share across threads.
    /// </summary>
    static ContainerStateServiceReflection() {
      // The Base64 text decodes to the binary form of the .proto file's descriptor; the sequence
      // of messages inside it is what fixes the MessageTypes indices used by each message class.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChtDb250YWluZXJTdGF0ZVNlcnZpY2UucHJvdG8SJVBlbGNvLlBob2VuaXgu",
            "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMaDUdlbmVyaWMucHJvdG8aDk1lc3Nh",
            "Z2VzLnByb3RvIiwKF0VuYWJsZUZ1bGxTY3JlZW5SZXF1ZXN0EhEKCWlzRW5h",
            "YmxlZBgBIAEoCCIqChVFbmFibGVEcmFnRHJvcFJlcXVlc3QSEQoJaXNFbmFi",
            "bGVkGAEgASgIIi4KGUVuYWJsZUpveXN0aWNrTW9kZVJlcXVlc3QSEQoJaXNF",
            "bmFibGVkGAEgASgIIhkKF0V4aXRKb3lzdGlja01vZGVSZXF1ZXN0IloKC1Bs",
            "YXlSZXF1ZXN0EksKDXBsYXliYWNrU3RhdGUYASABKAsyNC5QZWxjby5QaG9l",
            "bml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlBsYXliYWNrU3RhdGUiUgoL",
            "U2Vla1JlcXVlc3QSQwoJc2Vla1N0YXRlGAEgASgLMjAuUGVsY28uUGhvZW5p",
            "eC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5TZWVrU3RhdGUiIAoPU3BlZWRB",
            "ZGpSZXF1ZXN0Eg0KBXNwZWVkGAEgASgBImUKGkluaXRpYXRlRGF0YVNvdXJj",
            "ZXNSZXF1ZXN0EkcKC2RhdGFTb3VyY2VzGAEgASgLMjIuUGVsY28uUGhvZW5p",
            "eC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5EYXRhU291cmNlcyJpChhTZXRK",
            "b3lzdGlja0xpbWl0c1JlcXVlc3QSTQoOam95c3RpY2tMaW1pdHMYASABKAsy",
            "NS5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLkpveXN0",
            "aWNrTGltaXRzIusBChdTZXRPdmVybGF5QW5jaG9yUmVxdWVzdBJdCgphbmNo",
            "b3JUeXBlGAEgASgOMkkuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5T",
            "ZXJ2aWNlcy5TZXRPdmVybGF5QW5jaG9yUmVxdWVzdC5BbmNob3JUeXBlEhIK",
            "CnBlcmNlbnRhZ2UYAiABKAESCwoDbWluGAMgASgFEgsKA21heBgEIAEoBSJD",
            "CgpBbmNob3JUeXBlEgsKB0lORlJPTlQQABIICgRMRUZUEAESBwoDVE9QEAIS",
            "CQoFUklHSFQQAxIKCgZCT1RUT00QBCKOBAoSRHJhd092ZXJsYXlSZXF1ZXN0",
            "EhEKCW92ZXJsYXlJZBgBIAEoCRJTCgR0eXBlGAIgASgOMkUuUGVsY28uUGhv",
            "ZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5EcmF3T3ZlcmxheVJlcXVl",
            "c3QuT3ZlcmxheVR5cGUSOQoEbGluZRgDIAEoCzIrLlBlbGNvLlBob2VuaXgu",
            "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMuTGluZRJDCglyZWN0YW5nbGUYBCAB",
            "KAsyMC5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJl",
            "Y3RhbmdsZRI/CgdlbGxpcHNlGAUgASgLMi4uUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5FbGxpcHNlEj8KB3BvbHlnb24YBiABKAsy",
            "Li5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlBvbHln",
            "b24SPwoHdGV4dEJveBgHIAEoCzIuLlBlbGNvLlBob2VuaXguUGx1Z2luSG9z",
            "dC5JUEMuU2VydmljZXMuVGV4dEJveCJNCgtPdmVybGF5VHlwZRIICgRMSU5F",
            "EAASCwoHRUxMSVBTRRABEgsKB1RFWFRCT1gQAhINCglSRUNUQU5HTEUQAxIL",
            "CgdQT0xZR09OEAQiKQoUUmVtb3ZlT3ZlcmxheVJlcXVlc3QSEQoJb3Zlcmxh",
            "eUlkGAEgASgJIlgKHVZpZGVvQ2VsbE5vdGlmaWNhdGlvbnNSZXF1ZXN0EhkK",
            "EXdhbnROb3RpZmljYXRpb25zGAEgASgIEhwKFE5vdGlmaWNhdGlvbkludGVy",
            "dmFsGAIgASgFIjoKHVZpZGVvVmlld05vdGlmaWNhdGlvbnNSZXF1ZXN0EhkK",
            "EXdhbnROb3RpZmljYXRpb25zGAEgASgIIj4KIUNhbWVyYU9uU2NyZWVuTm90",
            "aWZpY2F0aW9uUmVxdWVzdBIZChF3YW50Tm90aWZpY2F0aW9ucxgBIAEoCCJj",
            "ChRMYXVuY2hDb250ZW50UmVxdWVzdBJLCghjb250ZW50cxgBIAEoCzI5LlBl",
            "bGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuR3JwY0xhdW5j",
            "aENvbnRlbnRzIk4KG0xvYWREYXRhU291cmNlQXRUaW1lUmVxdWVzdBIUCgxk",
            "YXRhU291cmNlSWQYASABKAkSGQoRc3RhcnRUaW1lVXRjVGlja3MYAiABKAMi",
            "qgEKGEdldERhdGFTb3VyY2VJZHNSZXNwb25zZRJBCghyZXNwb25zZRgBIAEo",
            "CzIvLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVz",
            "cG9uc2USSwoNZGF0YVNvdXJjZUlkcxgCIAEoCzI0LlBlbGNvLlBob2VuaXgu",
            "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMuRGF0YVNvdXJjZUlkczK5FwoVQ29u",
            "dGFpbmVyU3RhdGVTZXJ2aWNlEoMBChBFbmFibGVGdWxsU2NyZWVuEj4uUGVs",
            "Y28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5FbmFibGVGdWxs",
            "U2NyZWVuUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMu",
            "U2VydmljZXMuUmVzcG9uc2USfwoORW5hYmxlRHJhZ0Ryb3ASPC5QZWxjby5Q",
            "aG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLkVuYWJsZURyYWdEcm9w",
            "UmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vydmlj",
            "ZXMuUmVzcG9uc2UShwEKEkVuYWJsZUpveXN0aWNrTW9kZRJALlBlbGNvLlBo",
            "b2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuRW5hYmxlSm95c3RpY2tN",
            "b2RlUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vy",
            "dmljZXMuUmVzcG9uc2USawoEUGxheRIyLlBlbGNvLlBob2VuaXguUGx1Z2lu",
            "SG9zdC5JUEMuU2VydmljZXMuUGxheVJlcXVlc3QaLy5QZWxjby5QaG9lbml4",
            "LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNlEmsKBFNlZWsSMi5Q",
            "ZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlNlZWtSZXF1",
            "ZXN0Gi8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5S",
            "ZXNwb25zZRJ2CgtBZGp1c3RTcGVlZBI2LlBlbGNvLlBob2VuaXguUGx1Z2lu",
            "SG9zdC5JUEMuU2VydmljZXMuU3BlZWRBZGpSZXF1ZXN0Gi8uUGVsY28uUGhv",
            "ZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXNwb25zZRJoCgVQYXVz",
            "ZRIuLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVx",
            "dWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMu",
            "UmVzcG9uc2USagoHVW5QYXVzZRIuLlBlbGNvLlBob2VuaXguUGx1Z2luSG9z",
            "dC5JUEMuU2VydmljZXMuUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2lu",
            "SG9zdC5JUEMuU2VydmljZXMuUmVzcG9uc2USbQoKSnVtcFRvTGl2ZRIuLlBl",
            "bGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVxdWVzdBov",
            "LlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVzcG9u",
            "c2USiQEKE0luaXRpYXRlRGF0YVNvdXJjZXMSQS5QZWxjby5QaG9lbml4LlBs",
            "dWdpbkhvc3QuSVBDLlNlcnZpY2VzLkluaXRpYXRlRGF0YVNvdXJjZXNSZXF1",
            "ZXN0Gi8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5S",
            "ZXNwb25zZRJ9Cg1MYXVuY2hDb250ZW50EjsuUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5MYXVuY2hDb250ZW50UmVxdWVzdBovLlBl",
            "bGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVzcG9uc2US",
            "hQEKEVNldEpveXN0aWNrTGltaXRzEj8uUGVsY28uUGhvZW5peC5QbHVnaW5I",
            "b3N0LklQQy5TZXJ2aWNlcy5TZXRKb3lzdGlja0xpbWl0c1JlcXVlc3QaLy5Q",
            "ZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNl",
            "EoMBChBTZXRPdmVybGF5QW5jaG9yEj4uUGVsY28uUGhvZW5peC5QbHVnaW5I",
            "b3N0LklQQy5TZXJ2aWNlcy5TZXRPdmVybGF5QW5jaG9yUmVxdWVzdBovLlBl",
            "bGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVzcG9uc2US",
            "eQoLRHJhd092ZXJsYXkSOS5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBD",
            "LlNlcnZpY2VzLkRyYXdPdmVybGF5UmVxdWVzdBovLlBlbGNvLlBob2VuaXgu",
            "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVzcG9uc2USewoNVXBkYXRlT3Zl",
            "cmxheRI5LlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMu",
            "RHJhd092ZXJsYXlSZXF1ZXN0Gi8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0",
            "LklQQy5TZXJ2aWNlcy5SZXNwb25zZRJ9Cg1SZW1vdmVPdmVybGF5EjsuUGVs",
            "Y28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5SZW1vdmVPdmVy",
            "bGF5UmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vy",
            "dmljZXMuUmVzcG9uc2USdAoRUmVtb3ZlQWxsT3ZlcmxheXMSLi5QZWxjby5Q",
            "aG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlcXVlc3QaLy5QZWxj",
            "by5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNlEpUB",
            "ChxFbmFibGVWaWRlb0NlbGxOb3RpZmljYXRpb25zEkQuUGVsY28uUGhvZW5p",
            "eC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5WaWRlb0NlbGxOb3RpZmljYXRp",
            "b25zUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vy",
            "dmljZXMuUmVzcG9uc2USlQEKHEVuYWJsZVZpZGVvVmlld05vdGlmaWNhdGlv",
            "bnMSRC5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlZp",
            "ZGVvVmlld05vdGlmaWNhdGlvbnNSZXF1ZXN0Gi8uUGVsY28uUGhvZW5peC5Q",
            "bHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXNwb25zZRKeAQohRW5hYmxlQ2Ft",
            "ZXJhT25TY3JlZW5Ob3RpZmljYXRpb25zEkguUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5DYW1lcmFPblNjcmVlbk5vdGlmaWNhdGlv",
            "blJlcXVlc3QaLy5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZp",
            "Y2VzLlJlc3BvbnNlEowBChBHZXREYXRhU291cmNlSWRzEjcuUGVsY28uUGhv",
            "ZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5EYXRhU291cmNlTnVtYmVy",
            "Gj8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5HZXRE",
            "YXRhU291cmNlSWRzUmVzcG9uc2USiwEKFExvYWREYXRhU291cmNlQXRUaW1l",
            "EkIuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5Mb2Fk",
            "RGF0YVNvdXJjZUF0VGltZVJlcXVlc3QaLy5QZWxjby5QaG9lbml4LlBsdWdp",
            "bkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNlEoMBChBFeGl0Sm95c3RpY2tN",
            "b2RlEj4uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5F",
            "eGl0Sm95c3RpY2tNb2RlUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2lu",
            "SG9zdC5JUEMuU2VydmljZXMuUmVzcG9uc2ViBnByb3RvMw=="));
      // FromGeneratedCode cross-links this file with the Generic and Messages descriptors, which
      // must already be built; reading their Descriptor properties forces that. Each
      // GeneratedClrTypeInfo entry supplies, in order, the CLR type, its parser, its property
      // names, oneof names, nested enum types and nested message infos. Reflection binds accessors
      // by those property names, so they must match the field order in the descriptor.
      // ExitJoystickModeRequest passes null names because it has no fields.
      // SetOverlayAnchorRequest and DrawOverlayRequest register their nested enums here.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor, global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest.Parser, new[]{ "IsEnabled" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest.Parser, new[]{ "IsEnabled" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest.Parser, new[]{ "IsEnabled" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest.Parser, new[]{ "PlaybackState" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest.Parser, new[]{ "SeekState" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest.Parser, new[]{ "Speed" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest.Parser, new[]{ "DataSources" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest.Parser, new[]{ "JoystickLimits" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Parser, new[]{ "AnchorType", "Percentage", "Min", "Max" }, null, new[]{ typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest.Parser, new[]{ "OverlayId", "Type", "Line", "Rectangle", "Ellipse", "Polygon", "TextBox" }, null, new[]{ typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest.Types.OverlayType) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest.Parser, new[]{ "OverlayId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest.Parser, new[]{ "WantNotifications", "NotificationInterval" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest.Parser, new[]{ "WantNotifications" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest.Parser, new[]{ "WantNotifications" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest.Parser, new[]{ "Contents" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest.Parser, new[]{ "DataSourceId", "StartTimeUtcTicks" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse.Parser, new[]{ "Response", "DataSourceIds" }, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  /// <summary>
  /// Request message holding one boolean flag, field number 1, for the full-screen call; it is the
  /// first message of the file and so sits at descriptor index 0.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class EnableFullScreenRequest : pb::IMessage<EnableFullScreenRequest> {
    /// <summary>
    /// The factory lambda gives the parser a fresh empty instance to merge the incoming bytes into;
    /// one parser is shared by all callers.
    /// </summary>
    private static readonly pb::MessageParser<EnableFullScreenRequest> _parser = new pb::MessageParser<EnableFullScreenRequest>(() => new EnableFullScreenRequest());
    /// <summary>
    /// Callers decode with Parser.ParseFrom, which builds a new instance and fills it through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    public static pb::MessageParser<EnableFullScreenRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 must stay in step with the position of this type in the type-info list and in the
      // serialized descriptor; a reordering there would hand back another message's metadata.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Explicit interface implementation, so code that holds only an IMessage still reaches the
    /// same static descriptor.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public EnableFullScreenRequest() {
    }

    /// <summary>
    /// Copy constructor used by Clone; a plain bool field is the whole state, so the copy is fully
    /// independent of the source.
    /// </summary>
    public EnableFullScreenRequest(EnableFullScreenRequest other) : this() {
      isEnabled_ = other.isEnabled_;
    }

    public EnableFullScreenRequest Clone() {
      return new EnableFullScreenRequest(this);
    }

    /// <summary>
    /// Field number 1 with varint wire type gives the tag byte 8 seen in WriteTo and MergeFrom: (1
    /// &lt;&lt; 3) | 0 = 8.
    /// </summary>
    public const int IsEnabledFieldNumber = 1;
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>
    /// Any object that is not this type becomes null through the as cast, so the typed overload
    /// returns false for it.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as EnableFullScreenRequest);
    }

    public bool Equals(EnableFullScreenRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Reference equality is a shortcut only; the field comparison below would reach the same
      // answer.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (IsEnabled != other.IsEnabled) return false;
      return true;
    }

    /// <summary>
    /// The seed of 1 is kept when the flag is false, so a default instance hashes to 1 and a true
    /// one to 1 ^ true.GetHashCode(); equal messages therefore hash alike, as Equals requires.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      return hash;
    }

    /// <summary>
    /// JsonFormatter.ToDiagnosticString renders the message as JSON text for logging; proto3 rules
    /// omit a false flag, so a default instance prints as {}.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Proto3 omits fields at their default value, so a false flag writes zero bytes and an empty
    /// message serializes to an empty buffer.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (IsEnabled != false) {
        // The tag goes out before the value; a reader uses it to route the following varint to
        // field 1.
        output.WriteRawTag(8);
        output.WriteBool(IsEnabled);
      }
    }

    /// <summary>
    /// Must agree byte for byte with WriteTo, because callers size buffers from this result before
    /// writing. Example: a true flag gives one tag byte plus one varint byte, 2 in total; false
    /// gives 0.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (IsEnabled != false) {
        size += 1 + 1;
      }
      return size;
    }

    /// <summary>
    /// Merging copies only a non-default value, so merging a message whose flag is false never
    /// clears a true flag already set here. A null argument is ignored.
    /// </summary>
    public void MergeFrom(EnableFullScreenRequest other) {
      if (other == null) {
        return;
      }
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at end of input. A repeated field 1 overwrites the
    /// earlier value, so the last occurrence wins.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag other than 8, including field 1 sent with a different wire type, is skipped
            // and not kept, so re-serializing this message drops it.
            input.SkipLastField();
            break;
          case 8: {
            IsEnabled = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Same single-flag layout as EnableFullScreenRequest, used for the drag-and-drop call; it is the
  /// second message, at descriptor index 1.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class EnableDragDropRequest : pb::IMessage<EnableDragDropRequest> {
    private static readonly pb::MessageParser<EnableDragDropRequest> _parser = new pb::MessageParser<EnableDragDropRequest>(() => new EnableDragDropRequest());
    public static pb::MessageParser<EnableDragDropRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 1 corresponds to the second GeneratedClrTypeInfo entry registered in the static
      // constructor.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public EnableDragDropRequest() {
    }

    /// <summary>
    /// Only the flag is copied, which is all this message holds, so Clone yields a separate equal
    /// instance.
    /// </summary>
    public EnableDragDropRequest(EnableDragDropRequest other) : this() {
      isEnabled_ = other.isEnabled_;
    }

    public EnableDragDropRequest Clone() {
      return new EnableDragDropRequest(this);
    }

    public const int IsEnabledFieldNumber = 1;
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as EnableDragDropRequest);
    }

    public bool Equals(EnableDragDropRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (IsEnabled != other.IsEnabled) return false;
      return true;
    }

    public override int GetHashCode() {
      // Hash is 1 for false and 1 ^ true.GetHashCode() for true, consistent with Equals comparing
      // just the flag.
      int hash = 1;
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes nothing when false, so an absent field and an explicit false look identical on the
    /// wire and both read back as false.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (IsEnabled != false) {
        output.WriteRawTag(8);
        output.WriteBool(IsEnabled);
      }
    }

    /// <summary>
    /// Returns 0 or 2 to match the bytes WriteTo emits for false and true respectively.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (IsEnabled != false) {
        size += 1 + 1;
      }
      return size;
    }

    /// <summary>
    /// A false value in other leaves this instance unchanged; only true propagates.
    /// </summary>
    public void MergeFrom(EnableDragDropRequest other) {
      if (other == null) {
        return;
      }
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // The loop ends on tag 0, which ReadTag returns at the end of the input stream.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are skipped rather than failing, so a sender can add fields
            // without breaking this reader.
            input.SkipLastField();
            break;
          case 8: {
            IsEnabled = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Single-flag request for the joystick-mode call, laid out exactly like the two messages above;
  /// it is the third message, at descriptor index 2.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class EnableJoystickModeRequest : pb::IMessage<EnableJoystickModeRequest> {
    private static readonly pb::MessageParser<EnableJoystickModeRequest> _parser = new pb::MessageParser<EnableJoystickModeRequest>(() => new EnableJoystickModeRequest());
    public static pb::MessageParser<EnableJoystickModeRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 2 follows from its third place in the registered type list; the parameterless
      // ExitJoystickModeRequest comes next in that list.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public EnableJoystickModeRequest() {
    }

    /// <summary>
    /// Copy constructor behind Clone; the flag is the only state.
    /// </summary>
    public EnableJoystickModeRequest(EnableJoystickModeRequest other) : this() {
      isEnabled_ = other.isEnabled_;
    }

    public EnableJoystickModeRequest Clone() {
      return new EnableJoystickModeRequest(this);
    }

    public const int IsEnabledFieldNumber = 1;
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as EnableJoystickModeRequest);
    }

    public bool Equals(EnableJoystickModeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The flag is the only field, so equal flags mean equal messages.
      if (IsEnabled != other.IsEnabled) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // Flag false leaves hash at 1; true mixes in the bool hash, matching Equals.
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Emits tag 8 and a one-byte varint only when the flag is true.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (IsEnabled != false) {
        output.WriteRawTag(8);
        output.WriteBool(IsEnabled);
      }
    }

    /// <summary>
    /// Gives 2 when true and 0 when false, matching the bytes WriteTo produces.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (IsEnabled != false) {
        size += 1 + 1;
      }
      return size;
    }

    /// <summary>
    /// Null input is a no-op, and a false flag in other does not overwrite this one.
    /// </summary>
    public void MergeFrom(EnableJoystickModeRequest other) {
      if (other == null) {
        return;
      }
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
    }

    /// <summary>
    /// Tag 8 sets the flag. Any other tag is skipped, and end of input returns tag 0, which stops
    /// the loop.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            IsEnabled = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
