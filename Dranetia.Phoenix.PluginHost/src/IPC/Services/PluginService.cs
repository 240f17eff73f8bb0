/*
 * Defines protobuf message classes for a plugin host's IPC service, along with the reflection
 * holder that registers them with the protobuf runtime. PluginServiceReflection's static
 * constructor builds one file descriptor from embedded serialized descriptor bytes and the Generic
 * and Messages descriptors. It also binds each message class to its parser and property names.
 * Each message class looks up its own Descriptor in that file by position, so the reflection
 * holder is initialized first, which the runtime does on first access. Every message writes only
 * its non-default fields, CalculateSize mirrors WriteTo, and MergeFrom(CodedInputStream) reads the
 * same tags back and skips any it does not know.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  /// <summary>Holder for reflection information generated from PluginService.proto</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class PluginServiceReflection {
    #region Descriptor

    /// <summary>
    /// Assigned once by the static constructor, which the runtime runs before any member of this
    /// class is used, so callers never observe it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>File descriptor for PluginService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property is what triggers the static constructor, so message classes that
      // index into it get a fully built descriptor.
      get { return descriptor; }
    }
    /// <summary>
    /// Any exception thrown here, such as a FormatException from bad base64, surfaces as a
    /// TypeInitializationException on this and every later access to the class.
    /// </summary>
    static PluginServiceReflection() {
      // The string pieces are concatenated and then base64-decoded as a single serialized
      // descriptor, so the pieces only make sense together and changing any one of them corrupts
      // the whole.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNQbHVnaW5TZXJ2aWNlLnByb3RvEiVQZWxjby5QaG9lbml4LlBsdWdpbkhv",
            "c3QuSVBDLlNlcnZpY2VzGg1HZW5lcmljLnByb3RvGg5NZXNzYWdlcy5wcm90",
            "byLTAgoRTG9hZFBsdWdpblJlcXVlc3QSPQoGd2luZG93GAEgASgLMi0uUGVs",
            "Y28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5XaW5kb3cSUwoR",
            "cGx1Z2luU3RhcnRVcEluZm8YAiABKAsyOC5QZWxjby5QaG9lbml4LlBsdWdp",
            "bkhvc3QuSVBDLlNlcnZpY2VzLlBsdWdpblN0YXJ0VXBJbmZvEhMKC2NyZWRl",
            "bnRpYWxzGAMgASgJEg0KBXN0YXRlGAQgASgJEkIKC293bmVyV2luZG93GAUg",
            "ASgLMi0uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5X",
            "aW5kb3cSQgoLdmlkZW9XaW5kb3cYBiABKAsyLS5QZWxjby5QaG9lbml4LlBs",
            "dWdpbkhvc3QuSVBDLlNlcnZpY2VzLldpbmRvdyKYAQoTU3dpdGNoV2luZG93",
            "UmVxdWVzdBI9CgZ3aW5kb3cYASABKAsyLS5QZWxjby5QaG9lbml4LlBsdWdp",
            "bkhvc3QuSVBDLlNlcnZpY2VzLldpbmRvdxJCCgt2aWRlb1dpbmRvdxgCIAEo",
            "CzItLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuV2lu",
            "ZG93Im0KFUdldFNjcmVlbnNob3RSZXNwb25zZRJBCghyZXNwb25zZRgBIAEo",
            "CzIvLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVz",
            "cG9uc2USEQoJaW1hZ2VCaXRzGAIgASgMIqQBChZHZXRQbHVnaW5TdGF0ZVJl",
            "c3BvbnNlEkEKCHJlc3BvbnNlGAEgASgLMi8uUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXNwb25zZRJHCgtwbHVnaW5TdGF0ZRgC",
            "IAEoCzIyLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMu",
            "UGx1Z2luU3RhdGUiYAoVU2V0UGx1Z2luU3RhdGVSZXF1ZXN0EkcKC3BsdWdp",
            "blN0YXRlGAEgASgLMjIuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5T",
            "ZXJ2aWNlcy5QbHVnaW5TdGF0ZSIjCgxMb2dpblJlcXVlc3QSEwoLY3JlZGVu",
            "dGlhbHMYASABKAkiXQoUU2V0RGF0YVNvdXJjZVJlcXVlc3QSRQoKZGF0YVNv",
            "dXJjZRgBIAEoCzIxLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vy",
            "dmljZXMuRGF0YVNvdXJjZTLECgoNUGx1Z2luU2VydmljZRJ3CgpMb2FkUGx1",
            "Z2luEjguUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5M",
            "b2FkUGx1Z2luUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5J",
            "UEMuU2VydmljZXMuUmVzcG9uc2USewoMU3dpdGNoV2luZG93EjouUGVsY28u",
            "UGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5Td2l0Y2hXaW5kb3dS",
            "ZXF1ZXN0Gi8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNl",
            "cy5SZXNwb25zZRJ9Cg1HZXRTY3JlZW5zaG90Ei4uUGVsY28uUGhvZW5peC5Q",
            "bHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXF1ZXN0GjwuUGVsY28uUGhvZW5p",
            "eC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5HZXRTY3JlZW5zaG90UmVzcG9u",
            "c2UScQoOUnVuQXBwbGljYXRpb24SLi5QZWxjby5QaG9lbml4LlBsdWdpbkhv",
            "c3QuSVBDLlNlcnZpY2VzLlJlcXVlc3QaLy5QZWxjby5QaG9lbml4LlBsdWdp",
            "bkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNlEn8KDkdldFBsdWdpblN0YXRl",
            "Ei4uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXF1",
            "ZXN0Gj0uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5H",
            "ZXRQbHVnaW5TdGF0ZVJlc3BvbnNlEn8KDlNldFBsdWdpblN0YXRlEjwuUGVs",
            "Y28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5TZXRQbHVnaW5T",
            "dGF0ZVJlcXVlc3QaLy5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNl",
            "cnZpY2VzLlJlc3BvbnNlEm0KBUxvZ2luEjMuUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5Mb2dpblJlcXVlc3QaLy5QZWxjby5QaG9l",
            "bml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNlEmkKBkxvZ291",
            "dBIuLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVx",
            "dWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMu",
            "UmVzcG9uc2USggEKFFB1c2hQbHVnaW5EZXRlY3Rpb25zEi4uUGVsY28uUGhv",
            "ZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXF1ZXN0GjguUGVsY28u",
            "UGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5QbHVnaW5TdGFydFVw",
            "SW5mbzABEmsKCFNodXRkb3duEi4uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0",
            "LklQQy5TZXJ2aWNlcy5SZXF1ZXN0Gi8uUGVsY28uUGhvZW5peC5QbHVnaW5I",
            "b3N0LklQQy5TZXJ2aWNlcy5SZXNwb25zZRJ9Cg1TZXREYXRhU291cmNlEjsu",
            "UGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5TZXREYXRh",
            "U291cmNlUmVxdWVzdBovLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMu",
            "U2VydmljZXMuUmVzcG9uc2ViBnByb3RvMw=="));
      // The order of the GeneratedClrTypeInfo entries must match the message order inside the
      // descriptor, because each class reads MessageTypes by index. The name arrays list the C#
      // properties in field-number order, and the trailing nulls mean no oneofs, nested enums or
      // nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor, global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadPluginRequest.Parser, new[]{ "Window", "PluginStartUpInfo", "Credentials", "State", "OwnerWindow", "VideoWindow" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SwitchWindowRequest.Parser, new[]{ "Window", "VideoWindow" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetScreenshotResponse.Parser, new[]{ "Response", "ImageBits" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetPluginStateResponse.Parser, new[]{ "Response", "PluginState" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetPluginStateRequest.Parser, new[]{ "PluginState" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.LoginRequest.Parser, new[]{ "Credentials" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetDataSourceRequest.Parser, new[]{ "DataSource" }, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  /// <summary>
  /// Carries six fields: four optional nested messages, where null means absent, and two strings
  /// that default to "" and are never null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class LoadPluginRequest : pb::IMessage<LoadPluginRequest> {
    /// <summary>
    /// The factory gives each parse a fresh empty instance, and MergeFrom(CodedInputStream) then
    /// fills that instance in.
    /// </summary>
    private static readonly pb::MessageParser<LoadPluginRequest> _parser = new pb::MessageParser<LoadPluginRequest>(() => new LoadPluginRequest());
    public static pb::MessageParser<LoadPluginRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 is the first message in the file descriptor and matches the first
      // GeneratedClrTypeInfo entry.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// The explicit interface implementation returns the same static descriptor, so reflection
    /// through IMessage and through the type agree.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public LoadPluginRequest() {
    }

    /// <summary>
    /// This is a deep copy: nested messages are cloned, so mutating the copy's Window does not
    /// touch the original, while the immutable strings are shared.
    /// </summary>
    public LoadPluginRequest(LoadPluginRequest other) : this() {
      window_ = other.window_ != null ? other.window_.Clone() : null;
      pluginStartUpInfo_ = other.pluginStartUpInfo_ != null ? other.pluginStartUpInfo_.Clone() : null;
      credentials_ = other.credentials_;
      state_ = other.state_;
      ownerWindow_ = other.ownerWindow_ != null ? other.ownerWindow_.Clone() : null;
      videoWindow_ = other.videoWindow_ != null ? other.videoWindow_.Clone() : null;
    }

    public LoadPluginRequest Clone() {
      return new LoadPluginRequest(this);
    }

    /// <summary>Field number for the "window" field.</summary>
    public const int WindowFieldNumber = 1;
    /// <summary>
    /// Null means the field is absent, so it is skipped by WriteTo, CalculateSize and GetHashCode.
    /// The setter accepts null in order to clear the field.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Window window_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Window Window {
      get { return window_; }
      set {
        window_ = value;
      }
    }

    /// <summary>Field number for the "pluginStartUpInfo" field.</summary>
    public const int PluginStartUpInfoFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo pluginStartUpInfo_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo PluginStartUpInfo {
      get { return pluginStartUpInfo_; }
      set {
        pluginStartUpInfo_ = value;
      }
    }

    /// <summary>Field number for the "credentials" field.</summary>
    public const int CredentialsFieldNumber = 3;
    /// <summary>
    /// An empty string is the proto3 default and is never written to the wire, so it cannot be told
    /// apart from an unset value.
    /// </summary>
    private string credentials_ = "";
    public string Credentials {
      get { return credentials_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps this field non-null so
        // the Length checks in the other methods never dereference null.
        credentials_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "state" field.</summary>
    public const int StateFieldNumber = 4;
    private string state_ = "";
    public string State {
      get { return state_; }
      set {
        // Same non-null rule as Credentials, for the same reason.
        state_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ownerWindow" field.</summary>
    public const int OwnerWindowFieldNumber = 5;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Window ownerWindow_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Window OwnerWindow {
      get { return ownerWindow_; }
      set {
        ownerWindow_ = value;
      }
    }

    /// <summary>Field number for the "videoWindow" field.</summary>
    public const int VideoWindowFieldNumber = 6;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Window videoWindow_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Window VideoWindow {
      get { return videoWindow_; }
      set {
        videoWindow_ = value;
      }
    }

    /// <summary>
    /// The `as` cast yields null for any other type, and the typed overload then returns false.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as LoadPluginRequest);
    }

    public bool Equals(LoadPluginRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two nulls as equal and otherwise calls the nested message's own
      // Equals, so the comparison is by value.
      if (!object.Equals(Window, other.Window)) return false;
      if (!object.Equals(PluginStartUpInfo, other.PluginStartUpInfo)) return false;
      // String inequality compares values ordinally, not by reference.
      if (Credentials != other.Credentials) return false;
      if (State != other.State) return false;
      if (!object.Equals(OwnerWindow, other.OwnerWindow)) return false;
      if (!object.Equals(VideoWindow, other.VideoWindow)) return false;
      return true;
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of each non-default field. Skipping defaults keeps the
    /// result consistent with Equals, since an unset field and an empty one compare equal.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (window_ != null) hash ^= Window.GetHashCode();
      if (pluginStartUpInfo_ != null) hash ^= PluginStartUpInfo.GetHashCode();
      if (Credentials.Length != 0) hash ^= Credentials.GetHashCode();
      if (State.Length != 0) hash ^= State.GetHashCode();
      if (ownerWindow_ != null) hash ^= OwnerWindow.GetHashCode();
      if (videoWindow_ != null) hash ^= VideoWindow.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON for debugging. This is not the wire format.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in field-number order. Each tag is (field number &lt;&lt; 3) | 2, the
    /// length-delimited wire type, so Window gets tag 1&lt;&lt;3|2 = 10. Fields at their default
    /// are omitted, and the conditions here must stay identical to those in CalculateSize.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (window_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Window);
      }
      if (pluginStartUpInfo_ != null) {
        // 2<<3|2 = 18.
        output.WriteRawTag(18);
        output.WriteMessage(PluginStartUpInfo);
      }
      if (Credentials.Length != 0) {
        // 3<<3|2 = 26. Strings are length-delimited just like messages.
        output.WriteRawTag(26);
        output.WriteString(Credentials);
      }
      if (State.Length != 0) {
        // 4<<3|2 = 34.
        output.WriteRawTag(34);
        output.WriteString(State);
      }
      if (ownerWindow_ != null) {
        // 5<<3|2 = 42.
        output.WriteRawTag(42);
        output.WriteMessage(OwnerWindow);
      }
      if (videoWindow_ != null) {
        // 6<<3|2 = 50.
        output.WriteRawTag(50);
        output.WriteMessage(VideoWindow);
      }
    }

    /// <summary>
    /// Each present field adds one tag byte, because field numbers below 16 encode as a single
    /// varint byte, plus a payload size that already includes the length prefix. For example,
    /// Credentials "abc" adds 1 + (1 + 3) = 5. An enclosing message writes this value as our length
    /// prefix, so it must agree with WriteTo.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (window_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Window);
      }
      if (pluginStartUpInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PluginStartUpInfo);
      }
      if (Credentials.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Credentials);
      }
      if (State.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(State);
      }
      if (ownerWindow_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OwnerWindow);
      }
      if (videoWindow_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(VideoWindow);
      }
      return size;
    }

    /// <summary>
    /// Merging a null other changes nothing. Nested messages are merged field by field rather than
    /// replaced, and strings are overwritten only when other's value is non-empty.
    /// </summary>
    public void MergeFrom(LoadPluginRequest other) {
      if (other == null) {
        return;
      }
      if (other.window_ != null) {
        // Creating a fresh instance and merging into it keeps this message from holding a
        // reference to other's nested object.
        if (window_ == null) {
          window_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
        }
        Window.MergeFrom(other.Window);
      }
      if (other.pluginStartUpInfo_ != null) {
        if (pluginStartUpInfo_ == null) {
          pluginStartUpInfo_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo();
        }
        PluginStartUpInfo.MergeFrom(other.PluginStartUpInfo);
      }
      // If this Credentials is "a" and other's is "", this keeps "a", so a merge can never clear a
      // string back to empty.
      if (other.Credentials.Length != 0) {
        Credentials = other.Credentials;
      }
      if (other.State.Length != 0) {
        State = other.State;
      }
      if (other.ownerWindow_ != null) {
        if (ownerWindow_ == null) {
          ownerWindow_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
        }
        OwnerWindow.MergeFrom(other.OwnerWindow);
      }
      if (other.videoWindow_ != null) {
        if (videoWindow_ == null) {
          videoWindow_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
        }
        VideoWindow.MergeFrom(other.VideoWindow);
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of input. Known tags set or merge their field.
    /// The default branch skips unknown fields by their wire type, so input that has extra fields
    /// still parses, but those fields are not kept on this object.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          // Reading into an existing window_ merges a repeated occurrence into it instead of
          // replacing it, as protobuf requires for embedded messages.
          case 10: {
            if (window_ == null) {
              window_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
            }
            input.ReadMessage(window_);
            break;
          }
          case 18: {
            if (pluginStartUpInfo_ == null) {
              pluginStartUpInfo_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo();
            }
            input.ReadMessage(pluginStartUpInfo_);
            break;
          }
          case 26: {
            // Goes through the setter. If the tag appears more than once, the last value wins.
            Credentials = input.ReadString();
            break;
          }
          case 34: {
            State = input.ReadString();
            break;
          }
          case 42: {
            if (ownerWindow_ == null) {
              ownerWindow_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
            }
            input.ReadMessage(ownerWindow_);
            break;
          }
          case 50: {
            if (videoWindow_ == null) {
              videoWindow_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
            }
            input.ReadMessage(videoWindow_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds two optional Window fields, each null when absent. The encoding, equality and merge
  /// rules match LoadPluginRequest, using tags 10 and 18.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SwitchWindowRequest : pb::IMessage<SwitchWindowRequest> {
    private static readonly pb::MessageParser<SwitchWindowRequest> _parser = new pb::MessageParser<SwitchWindowRequest>(() => new SwitchWindowRequest());
    public static pb::MessageParser<SwitchWindowRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 1 matches the second GeneratedClrTypeInfo entry.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SwitchWindowRequest() {
    }

    /// <summary>
    /// Clones both windows so the copy and the original share no mutable state.
    /// </summary>
    public SwitchWindowRequest(SwitchWindowRequest other) : this() {
      window_ = other.window_ != null ? other.window_.Clone() : null;
      videoWindow_ = other.videoWindow_ != null ? other.videoWindow_.Clone() : null;
    }

    public SwitchWindowRequest Clone() {
      return new SwitchWindowRequest(this);
    }

    /// <summary>Field number for the "window" field.</summary>
    public const int WindowFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Window window_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Window Window {
      get { return window_; }
      set {
        window_ = value;
      }
    }

    /// <summary>Field number for the "videoWindow" field.</summary>
    public const int VideoWindowFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Window videoWindow_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Window VideoWindow {
      get { return videoWindow_; }
      set {
        videoWindow_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SwitchWindowRequest);
    }

    /// <summary>
    /// Two instances with both windows null compare equal, since object.Equals(null, null) is true.
    /// </summary>
    public bool Equals(SwitchWindowRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Window, other.Window)) return false;
      if (!object.Equals(VideoWindow, other.VideoWindow)) return false;
      return true;
    }

    /// <summary>
    /// An instance with no fields set hashes to 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (window_ != null) hash ^= Window.GetHashCode();
      if (videoWindow_ != null) hash ^= VideoWindow.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// 10 = 1&lt;&lt;3|2 and 18 = 2&lt;&lt;3|2. An instance with both fields null writes nothing at
    /// all.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (window_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Window);
      }
      if (videoWindow_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(VideoWindow);
      }
    }

    /// <summary>
    /// An empty request has size 0, which matches WriteTo emitting zero bytes for it.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (window_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Window);
      }
      if (videoWindow_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(VideoWindow);
      }
      return size;
    }

    /// <summary>
    /// A window present only in other is created here and then merged, so this message never ends
    /// up pointing at other's Window object.
    /// </summary>
    public void MergeFrom(SwitchWindowRequest other) {
      if (other == null) {
        return;
      }
      if (other.window_ != null) {
        if (window_ == null) {
          window_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
        }
        Window.MergeFrom(other.Window);
      }
      if (other.videoWindow_ != null) {
        if (videoWindow_ == null) {
          videoWindow_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
        }
        VideoWindow.MergeFrom(other.VideoWindow);
      }
    }

    /// <summary>
    /// A second occurrence of tag 10 or 18 merges into the Window already read, and unknown tags
    /// are skipped.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            if (window_ == null) {
              window_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
            }
            input.ReadMessage(window_);
            break;
          }
          case 18: {
            if (videoWindow_ == null) {
              videoWindow_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Window();
            }
            input.ReadMessage(videoWindow_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Pairs an optional Response message with raw image bytes. ImageBits defaults to
  /// ByteString.Empty and is never null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class GetScreenshotResponse : pb::IMessage<GetScreenshotResponse> {
    private static readonly pb::MessageParser<GetScreenshotResponse> _parser = new pb::MessageParser<GetScreenshotResponse>(() => new GetScreenshotResponse());
    public static pb::MessageParser<GetScreenshotResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 2 matches the third GeneratedClrTypeInfo entry.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetScreenshotResponse() {
    }

    /// <summary>
    /// ByteString is immutable in Google.Protobuf, so assigning the reference cannot let changes
    /// leak between the copy and the original.
    /// </summary>
    public GetScreenshotResponse(GetScreenshotResponse other) : this() {
      response_ = other.response_ != null ? other.response_.Clone() : null;
      imageBits_ = other.imageBits_;
    }

    public GetScreenshotResponse Clone() {
      return new GetScreenshotResponse(this);
    }

    /// <summary>Field number for the "response" field.</summary>
    public const int ResponseFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Response response_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Response {
      get { return response_; }
      set {
        response_ = value;
      }
    }

    /// <summary>Field number for the "imageBits" field.</summary>
    public const int ImageBitsFieldNumber = 2;
    /// <summary>
    /// The setter rejects null, so the Length checks in the other methods can rely on the field
    /// being non-null.
    /// </summary>
    private pb::ByteString imageBits_ = pb::ByteString.Empty;
    public pb::ByteString ImageBits {
      get { return imageBits_; }
      set {
        imageBits_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetScreenshotResponse);
    }

    public bool Equals(GetScreenshotResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Response, other.Response)) return false;
      // ByteString's != compares contents, not references.
      if (ImageBits != other.ImageBits) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (response_ != null) hash ^= Response.GetHashCode();
      // Empty bytes are skipped here, which matches Equals treating unset and empty as the same.
      if (ImageBits.Length != 0) hash ^= ImageBits.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (response_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Response);
      }
      if (ImageBits.Length != 0) {
        output.WriteRawTag(18);
        // Tag 18 = 2<<3|2. WriteBytes writes a varint length followed by the raw bytes.
        output.WriteBytes(ImageBits);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (response_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
      }
      if (ImageBits.Length != 0) {
        // The result is a varint length plus the byte count. For a 200-byte image, the length
        // needs 2 varint bytes because 200 ≥ 128, giving 202, and the tag byte makes 203.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ImageBits);
      }
      return size;
    }

    public void MergeFrom(GetScreenshotResponse other) {
      if (other == null) {
        return;
      }
      if (other.response_ != null) {
        if (response_ == null) {
          response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
        }
        Response.MergeFrom(other.Response);
      }
      // Empty bytes in other leave the existing image in place.
      if (other.ImageBits.Length != 0) {
        ImageBits = other.ImageBits;
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            if (response_ == null) {
              response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
            }
            input.ReadMessage(response_);
            break;
          }
          case 18: {
            // If tag 18 repeats, the last value replaces the earlier ones rather than being
            // appended.
            ImageBits = input.ReadBytes();
            break;
          }
        }
      }
    }

  }

  #endregion


}

#endregion Designer generated code
