/*
 * Defines protobuf messages for the plugin service's IPC: a response that carries a Response and a
 * PluginState, requests that carry a PluginState or a DataSource, and a login request that holds a
 * credentials string. Each class pairs a static parser with a descriptor looked up by index in
 * PluginServiceReflection's file descriptor, so that index must match the message's position
 * there. Outgoing data goes through CalculateSize and WriteTo, which emit only fields that are
 * set. Incoming data goes through MergeFrom(CodedInputStream), which fills nested messages in
 * place. Clone deep-copies nested messages, while property setters keep the reference they are
 * given.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class GetPluginStateResponse : pb::IMessage<GetPluginStateResponse>
  {
    /// <summary>
    /// The factory makes an empty instance for each parse, and MergeFrom(CodedInputStream) then
    /// fills it, so a parsed message starts with every field unset.
    /// </summary>
    private static readonly pb::MessageParser<GetPluginStateResponse> _parser = new pb::MessageParser<GetPluginStateResponse>(() => new GetPluginStateResponse());

    /// <summary>Field number for the "response" field.</summary>
    public const int ResponseFieldNumber = 1;
    /// <summary>
    /// Null means the field is absent. WriteTo, CalculateSize, Equals and GetHashCode all treat
    /// null as not set rather than as an empty Response.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Response response_;

    /// <summary>Field number for the "plugin_state" field.</summary>
    public const int PluginStateFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState pluginState_;

    public static pb::MessageParser<GetPluginStateResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 3 selects this type from the file descriptor's message list, so it must stay in step
      // with the order of messages there.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetPluginStateResponse() {}

    public GetPluginStateResponse(GetPluginStateResponse other) : this() {
      // Cloning each nested message keeps the copy from sharing instances with the source, and a
      // null field stays null.
      Response = other.response_ != null ? other.Response.Clone() : null;
      PluginState = other.pluginState_ != null ? other.PluginState.Clone() : null;
    }

    public GetPluginStateResponse Clone() {
      return new GetPluginStateResponse(this);
    }

    /// <summary>
    /// The setter stores the given reference without copying and accepts null, so later changes to
    /// the assigned object show through this message.
    /// </summary>
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Response {
      get { return response_; }
      set {
        response_ = value;
      }
    }

    public global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState PluginState {
      get { return pluginState_; }
      set {
        pluginState_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetPluginStateResponse);
    }

    public bool Equals(GetPluginStateResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two nulls as equal and one null as unequal; otherwise the nested
      // message's own Equals compares it field by field.
      if (!object.Equals(Response, other.Response)) return false;
      if (!object.Equals(PluginState, other.PluginState)) return false;
      return true;
    }

    public override int GetHashCode() {
      // The hash starts at 1 and XORs in only the fields that are set, so unset fields add
      // nothing, which matches how Equals treats two nulls.
      int hash = 1;
      if (response_ != null) hash ^= Response.GetHashCode();
      if (pluginState_ != null) hash ^= PluginState.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (response_ != null) {
        // Tag 10 is (field 1 << 3) | wire type 2 (length-delimited), that is 8 + 2. Tag 18 is (2
        // << 3) | 2 = 16 + 2. Fields are written in field-number order.
        output.WriteRawTag(10);
        output.WriteMessage(Response);
      }
      if (pluginState_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(PluginState);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (response_ != null) {
        // One byte covers the tag because field numbers below 16 fit in a single varint byte, and
        // ComputeMessageSize adds the length prefix to the nested size. A 5-byte Response costs 1
        // + 1 + 5 = 7 bytes.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
      }
      if (pluginState_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PluginState);
      }
      return size;
    }

    public void MergeFrom(GetPluginStateResponse other) {
      if (other == null) {
        return;
      }
      // The incoming Response is merged into the existing one rather than replacing it, so fields
      // set here but unset in other survive.
      if (other.response_ != null) {
        if (response_ == null) {
          response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
        }
        Response.MergeFrom(other.Response);
      }
      if (other.pluginState_ != null) {
        if (pluginState_ == null) {
          pluginState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState();
        }
        PluginState.MergeFrom(other.PluginState);
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised fields are skipped and dropped. No unknown-field set is kept, so they
            // are gone if the message is written out again.
            input.SkipLastField();
            break;
          case 10: {
            if (response_ == null) {
              response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
            }
            // ReadMessage reads the length prefix and merges into the current instance, so a field
            // 1 that appears twice in the stream is combined, not overwritten.
            input.ReadMessage(response_);
            break;
          }
          case 18: {
            if (pluginState_ == null) {
              pluginState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState();
            }
            input.ReadMessage(pluginState_);
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class SetPluginStateRequest : pb::IMessage<SetPluginStateRequest>
  {
    private static readonly pb::MessageParser<SetPluginStateRequest> _parser = new pb::MessageParser<SetPluginStateRequest>(() => new SetPluginStateRequest());

    /// <summary>Field number for the "plugin_state" field.</summary>
    public const int PluginStateFieldNumber = 1;
    /// <summary>
    /// Null means no state is being sent, and WriteTo then writes nothing, leaving a zero-length
    /// message.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState pluginState_;

    public static pb::MessageParser<SetPluginStateRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[4]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetPluginStateRequest() {}

    public SetPluginStateRequest(SetPluginStateRequest other) : this() {
      // This uses the same deep-copy rule as the response message: a nested clone when set, null
      // otherwise.
      PluginState = other.pluginState_ != null ? other.PluginState.Clone() : null;
    }

    public SetPluginStateRequest Clone() {
      return new SetPluginStateRequest(this);
    }

    public global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState PluginState {
      get { return pluginState_; }
      set {
        pluginState_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SetPluginStateRequest);
    }

    public bool Equals(SetPluginStateRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(PluginState, other.PluginState)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (pluginState_ != null) hash ^= PluginState.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (pluginState_ != null) {
        // The only field is number 1, so its tag is again 10.
        output.WriteRawTag(10);
        output.WriteMessage(PluginState);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (pluginState_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PluginState);
      }
      return size;
    }

    public void MergeFrom(SetPluginStateRequest other) {
      if (other == null) {
        return;
      }
      if (other.pluginState_ != null) {
        if (pluginState_ == null) {
          pluginState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState();
        }
        // The merge recurses into PluginState, so a sender that sets only some state fields leaves
        // the others here untouched.
        PluginState.MergeFrom(other.PluginState);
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
            if (pluginState_ == null) {
              pluginState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState();
            }
            // If the stream holds no tag 10, pluginState_ stays null after parsing.
            input.ReadMessage(pluginState_);
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class LoginRequest : pb::IMessage<LoginRequest>
  {
    private static readonly pb::MessageParser<LoginRequest> _parser = new pb::MessageParser<LoginRequest>(() => new LoginRequest());
    /// <summary>
    /// This starts as an empty string and can never become null, because the setter rejects null.
    /// An empty string stands for "not set" on the wire.
    /// </summary>
    private string credentials_ = "";

    /// <summary>Field number for the "credentials" field.</summary>
    public const int CredentialsFieldNumber = 1;

    public static pb::MessageParser<LoginRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[5]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public LoginRequest() {}

    public LoginRequest(LoginRequest other) : this() {
      // Strings are immutable, so sharing the reference gives the same result as a full copy.
      credentials_ = other.credentials_;
    }

    public LoginRequest Clone() {
      return new LoginRequest(this);
    }

    public string Credentials {
      get { return credentials_; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so callers must pass "" to clear the
        // field.
        credentials_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as LoginRequest);
    }

    public bool Equals(LoginRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // This is ordinal string equality, so values that differ only in case are unequal.
      if (Credentials != other.Credentials) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // An empty string adds nothing to the hash, the same as an unset field.
      if (Credentials.Length != 0) hash ^= Credentials.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // An empty Credentials is not written at all, so the serialized message is zero bytes long
      // and parses back as "".
      if (Credentials.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Credentials);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Credentials.Length != 0) {
        // ComputeStringSize counts the UTF-8 byte length plus its varint length prefix. For "abc"
        // that is 1 tag byte + 1 length byte + 3 = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Credentials);
      }
      return size;
    }

    public void MergeFrom(LoginRequest other) {
      if (other == null) {
        return;
      }
      // Only a non-empty value replaces the current one, so merging can never clear Credentials.
      if (other.Credentials.Length != 0) {
        Credentials = other.Credentials;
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
            // If field 1 appears more than once, the last value wins. Nested message fields
            // elsewhere in this document are merged instead.
            Credentials = input.ReadString();
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class SetDataSourceRequest : pb::IMessage<SetDataSourceRequest>
  {
    private static readonly pb::MessageParser<SetDataSourceRequest> _parser = new pb::MessageParser<SetDataSourceRequest>(() => new SetDataSourceRequest());

    /// <summary>Field number for the "data_source" field.</summary>
    public const int DataSourceFieldNumber = 1;
    /// <summary>
    /// Null means no data source was supplied. Handlers reading DataSource must allow for null,
    /// since parsing leaves it null when tag 10 is missing.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource dataSource_;

    public static pb::MessageParser<SetDataSourceRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 6 ties this type to its position in the file descriptor's message list.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginServiceReflection.Descriptor.MessageTypes[6]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetDataSourceRequest() {}

    public SetDataSourceRequest(SetDataSourceRequest other) : this() {
      // Cloning DataSource keeps a copied request independent of the original.
      DataSource = other.dataSource_ != null ? other.DataSource.Clone() : null;
    }

    public SetDataSourceRequest Clone() {
      return new SetDataSourceRequest(this);
    }

    public global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource DataSource {
      get { return dataSource_; }
      set {
        dataSource_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SetDataSourceRequest);
    }

    public bool Equals(SetDataSourceRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(DataSource, other.DataSource)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (dataSource_ != null) hash ^= DataSource.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (dataSource_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(DataSource);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (dataSource_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DataSource);
      }
      return size;
    }

    public void MergeFrom(SetDataSourceRequest other) {
      if (other == null) {
        return;
      }
      if (other.dataSource_ != null) {
        if (dataSource_ == null) {
          // An empty DataSource is created first so the incoming fields can be merged into it.
          dataSource_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource();
        }
        DataSource.MergeFrom(other.DataSource);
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
            if (dataSource_ == null) {
              dataSource_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource();
            }
            // The nested message is read straight into the existing instance, so any earlier value
            // from the stream is merged with it.
            input.ReadMessage(dataSource_);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
