/*
 * Defines the protobuf messages that an authentication service exchanges over IPC, along with a
 * static holder that builds their file descriptor from embedded serialized bytes and the Generic
 * and Messages descriptors. Each message class exposes a shared Parser, fetches its descriptor
 * from that file descriptor by index, and implements deep cloning, value equality, hashing,
 * sizing, writing and merging. Serialization follows proto3 rules: null sub-messages and empty
 * strings are not written, and reading skips tags it does not recognise. WriteTo and CalculateSize
 * must agree field by field, because the computed size becomes the length prefix when a message is
 * nested.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  /// <summary>Holder for reflection information generated from AuthenticationService.proto</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class AuthenticationServiceReflection {
    #region Descriptor
    /// <summary>File descriptor for AuthenticationService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Set once by the static constructor, which finishes before Descriptor can be read, so callers
    /// never see it null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first access to any member of this class, so reading any message's
    /// Descriptor property triggers this setup.
    /// </summary>
    static AuthenticationServiceReflection() {
      // Serialized descriptor of the .proto file, embedded as chunked base64; it has to describe
      // exactly the fields that the message classes below read and write.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChtBdXRoZW50aWNhdGlvblNlcnZpY2UucHJvdG8SJVBlbGNvLlBob2VuaXgu",
            "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMaDUdlbmVyaWMucHJvdG8aDk1lc3Nh",
            "Z2VzLnByb3RvImwKFEdldEF1dGhUb2tlblJlc3BvbnNlEkEKCHJlc3BvbnNl",
            "GAEgASgLMi8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNl",
            "cy5SZXNwb25zZRIRCglhdXRoVG9rZW4YAiABKAkiaAoSR2V0QmFzZVVyaVJl",
            "c3BvbnNlEkEKCHJlc3BvbnNlGAEgASgLMi8uUGVsY28uUGhvZW5peC5QbHVn",
            "aW5Ib3N0LklQQy5TZXJ2aWNlcy5SZXNwb25zZRIPCgdiYXNlVXJpGAIgASgJ",
            "ImAKFVNldENyZWRlbnRpYWxzUmVxdWVzdBJHCgtjcmVkZW50aWFscxgBIAEo",
            "CzIyLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuQ3Jl",
            "ZGVudGlhbHMioQEKGENvbm5lY3RlZFN5c3RlbXNSZXNwb25zZRJBCghyZXNw",
            "b25zZRgBIAEoCzIvLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vy",
            "dmljZXMuUmVzcG9uc2USQgoHc3lzdGVtcxgCIAMoCzIxLlBlbGNvLlBob2Vu",
            "aXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuU3lzdGVtSW5mbzKXBAoVQXV0",
            "aGVudGljYXRpb25TZXJ2aWNlEnsKDEdldEF1dGhUb2tlbhIuLlBlbGNvLlBo",
            "b2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVxdWVzdBo7LlBlbGNv",
            "LlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuR2V0QXV0aFRva2Vu",
            "UmVzcG9uc2USdwoKR2V0QmFzZVVyaRIuLlBlbGNvLlBob2VuaXguUGx1Z2lu",
            "SG9zdC5JUEMuU2VydmljZXMuUmVxdWVzdBo5LlBlbGNvLlBob2VuaXguUGx1",
            "Z2luSG9zdC5JUEMuU2VydmljZXMuR2V0QmFzZVVyaVJlc3BvbnNlEn8KDlNl",
            "dENyZWRlbnRpYWxzEjwuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5T",
            "ZXJ2aWNlcy5TZXRDcmVkZW50aWFsc1JlcXVlc3QaLy5QZWxjby5QaG9lbml4",
            "LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLlJlc3BvbnNlEoYBChNHZXRDb25u",
            "ZWN0ZWRTeXN0ZW1zEi4uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5T",
            "ZXJ2aWNlcy5SZXF1ZXN0Gj8uUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQ",
            "Qy5TZXJ2aWNlcy5Db25uZWN0ZWRTeXN0ZW1zUmVzcG9uc2ViBnByb3RvMw=="));
      // Reading the two dependency Descriptor properties runs their static constructors first. The
      // GeneratedClrTypeInfo entries are matched by position to the file's message types, so their
      // order fixes the indices 0 to 3 used by each class's Descriptor property; each name array
      // lists C# property names in field-number order.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor, global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetAuthTokenResponse.Parser, new[]{ "Response", "AuthToken" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetBaseUriResponse.Parser, new[]{ "Response", "BaseUri" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetCredentialsRequest.Parser, new[]{ "Credentials" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse), global::Dranetia.Phoenix.PluginHost.IPC.Services.ConnectedSystemsResponse.Parser, new[]{ "Response", "Systems" }, null, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  /// <summary>
  /// Message with a Response sub-message as field 1 and an auth token string as field 2;
  /// DebuggerNonUserCode makes the debugger step over it.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class GetAuthTokenResponse : pb::IMessage<GetAuthTokenResponse> {
    /// <summary>
    /// A single parser shared by all callers; its factory creates an empty instance, which parsing
    /// then fills through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<GetAuthTokenResponse> _parser = new pb::MessageParser<GetAuthTokenResponse>(() => new GetAuthTokenResponse());
    public static pb::MessageParser<GetAuthTokenResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 matches the first GeneratedClrTypeInfo entry in the reflection class.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationServiceReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetAuthTokenResponse() {
    }

    /// <summary>
    /// Deep copy: the sub-message is cloned so that changes to the copy's Response leave the
    /// original alone, the string is shared because strings are immutable, and a null Response
    /// stays null.
    /// </summary>
    public GetAuthTokenResponse(GetAuthTokenResponse other) : this() {
      Response = other.response_ != null ? other.Response.Clone() : null;
      authToken_ = other.authToken_;
    }

    public GetAuthTokenResponse Clone() {
      return new GetAuthTokenResponse(this);
    }

    /// <summary>Field number for the "response" field.</summary>
    public const int ResponseFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Response response_;
    /// <summary>
    /// Accepts null, which marks the field as absent, so it is neither written nor counted in the
    /// size.
    /// </summary>
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Response {
      get { return response_; }
      set {
        response_ = value;
      }
    }

    /// <summary>Field number for the "authToken" field.</summary>
    public const int AuthTokenFieldNumber = 2;
    private string authToken_ = "";
    public string AuthToken {
      get { return authToken_; }
      set {
        // CheckNotNull throws on null, so the token is never null; an empty string stands for an
        // unset field.
        authToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetAuthTokenResponse);
    }

    /// <summary>
    /// Value equality: object.Equals treats two null Responses as equal and otherwise defers to
    /// Response.Equals, and the tokens are compared as ordinal strings.
    /// </summary>
    public bool Equals(GetAuthTokenResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Response, other.Response)) return false;
      if (AuthToken != other.AuthToken) return false;
      return true;
    }

    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each set field, so unset fields leave the value
      // unchanged.
      int hash = 1;
      if (response_ != null) hash ^= Response.GetHashCode();
      if (AuthToken.Length != 0) hash ^= AuthToken.GetHashCode();
      return hash;
    }

    public override string ToString() {
      // Produces a JSON rendering for diagnostics, not the wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes only set fields, in field-number order. A tag is the field number shifted left three
    /// bits, ORed with wire type 2 (length-delimited): 1&lt;&lt;3|2 = 10 and 2&lt;&lt;3|2 = 18.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (response_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Response);
      }
      if (AuthToken.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(AuthToken);
      }
    }

    /// <summary>
    /// Must count exactly the bytes WriteTo emits. Each tag takes 1 byte because 10 and 18 are
    /// below 128, and ComputeStringSize includes the length prefix, so a token "abc" adds 1 + 1 + 3
    /// = 5 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (response_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
      }
      if (AuthToken.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AuthToken);
      }
      return size;
    }

    /// <summary>
    /// A null argument is ignored. A present Response is merged recursively, with one created here
    /// first if needed; a non-empty token overwrites ours, while an empty one leaves ours
    /// unchanged.
    /// </summary>
    public void MergeFrom(GetAuthTokenResponse other) {
      if (other == null) {
        return;
      }
      if (other.response_ != null) {
        if (response_ == null) {
          response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
        }
        Response.MergeFrom(other.Response);
      }
      if (other.AuthToken.Length != 0) {
        AuthToken = other.AuthToken;
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads tags until ReadTag returns 0 at the end of the input.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Unknown tags are skipped, so fields this class does not define are dropped instead of
          // causing an error.
          default:
            input.SkipLastField();
            break;
          case 10: {
            if (response_ == null) {
              response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
            }
            // A repeated occurrence of field 1 merges into the existing Response instead of
            // replacing it.
            input.ReadMessage(response_);
            break;
          }
          case 18: {
            // A later occurrence of field 2 overwrites an earlier one.
            AuthToken = input.ReadString();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Same layout as GetAuthTokenResponse, except that field 2 holds a base URI string; its
  /// descriptor is at index 1.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class GetBaseUriResponse : pb::IMessage<GetBaseUriResponse> {
    private static readonly pb::MessageParser<GetBaseUriResponse> _parser = new pb::MessageParser<GetBaseUriResponse>(() => new GetBaseUriResponse());
    public static pb::MessageParser<GetBaseUriResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationServiceReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetBaseUriResponse() {
    }

    /// <summary>
    /// Clones Response deeply and shares the immutable URI string.
    /// </summary>
    public GetBaseUriResponse(GetBaseUriResponse other) : this() {
      Response = other.response_ != null ? other.Response.Clone() : null;
      baseUri_ = other.baseUri_;
    }

    public GetBaseUriResponse Clone() {
      return new GetBaseUriResponse(this);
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

    /// <summary>Field number for the "baseUri" field.</summary>
    public const int BaseUriFieldNumber = 2;
    private string baseUri_ = "";
    public string BaseUri {
      get { return baseUri_; }
      set {
        // Null is rejected; an empty string means unset and is skipped by WriteTo, CalculateSize
        // and MergeFrom.
        baseUri_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetBaseUriResponse);
    }

    /// <summary>
    /// Two messages are equal when their Responses are equal (both null counts as equal) and their
    /// URIs match.
    /// </summary>
    public bool Equals(GetBaseUriResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Response, other.Response)) return false;
      if (BaseUri != other.BaseUri) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (response_ != null) hash ^= Response.GetHashCode();
      if (BaseUri.Length != 0) hash ^= BaseUri.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Tags 10 and 18 encode fields 1 and 2 as length-delimited, as in GetAuthTokenResponse.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (response_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Response);
      }
      if (BaseUri.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(BaseUri);
      }
    }

    /// <summary>
    /// A set field costs one tag byte plus its length-prefixed body; an empty message has size 0.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (response_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
      }
      if (BaseUri.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(BaseUri);
      }
      return size;
    }

    /// <summary>
    /// An empty BaseUri in the other message never clears ours; Response is merged rather than
    /// replaced.
    /// </summary>
    public void MergeFrom(GetBaseUriResponse other) {
      if (other == null) {
        return;
      }
      if (other.response_ != null) {
        if (response_ == null) {
          response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
        }
        Response.MergeFrom(other.Response);
      }
      if (other.BaseUri.Length != 0) {
        BaseUri = other.BaseUri;
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Loops to the end of the input and skips unknown tags; field 1 merges into the existing
      // Response.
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
            BaseUri = input.ReadString();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Request with a single Credentials sub-message as field 1, descriptor index 2; with Credentials
  /// null it writes nothing and CalculateSize returns 0.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SetCredentialsRequest : pb::IMessage<SetCredentialsRequest> {
    private static readonly pb::MessageParser<SetCredentialsRequest> _parser = new pb::MessageParser<SetCredentialsRequest>(() => new SetCredentialsRequest());
    public static pb::MessageParser<SetCredentialsRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationServiceReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetCredentialsRequest() {
    }

    /// <summary>
    /// Credentials is cloned so that the copy and the original never share a mutable sub-message.
    /// </summary>
    public SetCredentialsRequest(SetCredentialsRequest other) : this() {
      Credentials = other.credentials_ != null ? other.Credentials.Clone() : null;
    }

    public SetCredentialsRequest Clone() {
      return new SetCredentialsRequest(this);
    }

    /// <summary>Field number for the "credentials" field.</summary>
    public const int CredentialsFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Credentials credentials_;
    /// <summary>
    /// Null is allowed and means the credentials field is absent.
    /// </summary>
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Credentials Credentials {
      get { return credentials_; }
      set {
        credentials_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SetCredentialsRequest);
    }

    public bool Equals(SetCredentialsRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals handles null on either side before calling Credentials.Equals.
      if (!object.Equals(Credentials, other.Credentials)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // With Credentials null, the hash stays at its starting value of 1.
      if (credentials_ != null) hash ^= Credentials.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (credentials_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Credentials);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (credentials_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Credentials);
      }
      return size;
    }

    /// <summary>
    /// Merges a present Credentials recursively, creating one here first if it is missing; a null
    /// argument is ignored.
    /// </summary>
    public void MergeFrom(SetCredentialsRequest other) {
      if (other == null) {
        return;
      }
      if (other.credentials_ != null) {
        if (credentials_ == null) {
          credentials_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Credentials();
        }
        Credentials.MergeFrom(other.Credentials);
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          // Repeated field-1 records merge into one Credentials object instead of replacing it.
          case 10: {
            if (credentials_ == null) {
              credentials_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Credentials();
            }
            input.ReadMessage(credentials_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Message with a Response sub-message as field 1 and a repeated list of SystemInfo entries as
  /// field 2, descriptor index 3.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ConnectedSystemsResponse : pb::IMessage<ConnectedSystemsResponse> {
    private static readonly pb::MessageParser<ConnectedSystemsResponse> _parser = new pb::MessageParser<ConnectedSystemsResponse>(() => new ConnectedSystemsResponse());
    public static pb::MessageParser<ConnectedSystemsResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationServiceReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ConnectedSystemsResponse() {
    }

    public ConnectedSystemsResponse(ConnectedSystemsResponse other) : this() {
      Response = other.response_ != null ? other.Response.Clone() : null;
      // The list is cloned as well, so that adding or removing entries on the copy leaves the
      // original list alone.
      systems_ = other.systems_.Clone();
    }

    public ConnectedSystemsResponse Clone() {
      return new ConnectedSystemsResponse(this);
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

    /// <summary>Field number for the "systems" field.</summary>
    public const int SystemsFieldNumber = 2;
    /// <summary>
    /// The codec carries tag 18 (field 2, length-delimited) and the SystemInfo parser, and is used
    /// both to write each entry and to read entries back.
    /// </summary>
    private static readonly pb::FieldCodec<global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo> _repeated_systems_codec
        = pb::FieldCodec.ForMessage(18, global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo.Parser);
    /// <summary>
    /// Readonly and without a setter: callers change the list's contents in place instead of
    /// assigning a new list.
    /// </summary>
    private readonly pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo> systems_ = new pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo>();
    public pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo> Systems {
      get { return systems_; }
    }

    public override bool Equals(object other) {
      return Equals(other as ConnectedSystemsResponse);
    }

    public bool Equals(ConnectedSystemsResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Response, other.Response)) return false;
      // RepeatedField.Equals compares the two lists element by element, in order.
      if(!systems_.Equals(other.systems_)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (response_ != null) hash ^= Response.GetHashCode();
      // The list hash is always mixed in, even when the list is empty.
      hash ^= systems_.GetHashCode();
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
      // Each SystemInfo is written as its own tag-18 record, in list order; an empty list writes
      // nothing.
      systems_.WriteTo(output, _repeated_systems_codec);
    }

    public int CalculateSize() {
      int size = 0;
      if (response_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
      }
      // Adds one tag byte plus the length-prefixed size for every entry, so an empty list adds 0.
      size += systems_.CalculateSize(_repeated_systems_codec);
      return size;
    }

    public void MergeFrom(ConnectedSystemsResponse other) {
      if (other == null) {
        return;
      }
      if (other.response_ != null) {
        if (response_ == null) {
          response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
        }
        Response.MergeFrom(other.Response);
      }
      // Appends the other message's entries after ours instead of replacing them, so merging the
      // same message twice duplicates its systems.
      systems_.Add(other.systems_);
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
            // Each tag-18 record appends one parsed SystemInfo to the list.
            systems_.AddEntriesFrom(input, _repeated_systems_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
