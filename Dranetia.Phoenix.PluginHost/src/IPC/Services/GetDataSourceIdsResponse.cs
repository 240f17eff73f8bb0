/*
 * Defines a protobuf message that carries two optional sub-messages: a Response and a
 * DataSourceIds payload. Parsing goes through MergeFrom(CodedInputStream), and encoding goes
 * through CalculateSize and WriteTo. Both encode and decode use the same two tags. A null field
 * means the field is absent, so it is neither written nor counted in the size. Equality and
 * hashing compare the two sub-messages by value.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class GetDataSourceIdsResponse : pb::IMessage<GetDataSourceIdsResponse> {
    private static readonly pb::MessageParser<GetDataSourceIdsResponse> _parser = new pb::MessageParser<GetDataSourceIdsResponse>(() => new GetDataSourceIdsResponse());
    public static pb::MessageParser<GetDataSourceIdsResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is looked up by its position in the service reflection's message list, so
      // that index must match the declaration order there.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[17]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetDataSourceIdsResponse() {
    }

    public GetDataSourceIdsResponse(GetDataSourceIdsResponse other) : this() {
      // Clone gives a deep copy: each present sub-message is cloned rather than shared, and an
      // absent one stays null.
      Response = other.response_ != null ? other.Response.Clone() : null;
      DataSourceIds = other.dataSourceIds_ != null ? other.DataSourceIds.Clone() : null;
    }

    public GetDataSourceIdsResponse Clone() {
      return new GetDataSourceIdsResponse(this);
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

    /// <summary>Field number for the "data_source_ids" field.</summary>
    public const int DataSourceIdsFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceIds dataSourceIds_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceIds DataSourceIds {
      get { return dataSourceIds_; }
      set {
        dataSourceIds_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetDataSourceIdsResponse);
    }

    public bool Equals(GetDataSourceIdsResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Response, other.Response)) return false;
      if (!object.Equals(DataSourceIds, other.DataSourceIds)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // An absent field adds nothing to the hash, so two messages with only null fields both hash
      // to 1.
      if (response_ != null) hash ^= Response.GetHashCode();
      if (dataSourceIds_ != null) hash ^= DataSourceIds.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (response_ != null) {
        // The tag is the field number shifted left three bits, OR'd with wire type 2
        // (length-delimited): field 1 gives 1*8+2=10, and field 2 gives 2*8+2=18.
        output.WriteRawTag(10);
        output.WriteMessage(Response);
      }
      if (dataSourceIds_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(DataSourceIds);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (response_ != null) {
        // One byte covers the single-byte tag; ComputeMessageSize adds the length prefix and the
        // body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
      }
      if (dataSourceIds_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DataSourceIds);
      }
      return size;
    }

    public void MergeFrom(GetDataSourceIdsResponse other) {
      if (other == null) {
        return;
      }
      if (other.response_ != null) {
        // A present field is merged into the existing sub-message instead of replacing it, so
        // fields already set here stay unless the other message overrides them.
        if (response_ == null) {
          response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
        }
        Response.MergeFrom(other.Response);
      }
      if (other.dataSourceIds_ != null) {
        if (dataSourceIds_ == null) {
          dataSourceIds_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceIds();
        }
        DataSourceIds.MergeFrom(other.DataSourceIds);
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are skipped and not kept, so a later WriteTo drops them.
            input.SkipLastField();
            break;
          case 10: {
            if (response_ == null) {
              response_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Response();
            }
            // A repeated occurrence of the field merges into the instance already read rather than
            // replacing it.
            input.ReadMessage(response_);
            break;
          }
          case 18: {
            if (dataSourceIds_ == null) {
              dataSourceIds_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceIds();
            }
            input.ReadMessage(dataSourceIds_);
            break;
          }
        }
      }
    }
  }
  #endregion
}

#endregion Designer generated code
