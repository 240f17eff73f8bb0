/*
 * Defines a protobuf message with four string fields and converts it between its in-memory form
 * and the wire format. Every field starts as an empty string, and the setters reject null, so a
 * length check alone decides whether a field is present. Empty fields are skipped by WriteTo and
 * CalculateSize, ignored by MergeFrom(SystemInfo), and left out of the hash. The static Parser
 * creates fresh instances and fills them through MergeFrom(CodedInputStream).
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
public sealed partial class SystemInfo : pb::IMessage<SystemInfo>
{

  private static readonly pb::MessageParser<SystemInfo> _parser = new pb::MessageParser<SystemInfo>(() => new SystemInfo());

  public static pb::MessageParser<SystemInfo> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Index 29 is this message's position among the message types of the shared messages file
    // descriptor. It must match that ordering, or reflection returns the wrong message type.
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[29]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  private string baseUri_ = "";

  private string authToken_ = "";

  private string id_ = "";

  private string name_ = "";

  public SystemInfo() {
  }

  /// <summary>
  /// Used by Clone. Strings are immutable, so copying the references gives a fully independent
  /// copy.
  /// </summary>
  public SystemInfo(SystemInfo other) : this() {
    baseUri_ = other.baseUri_;
    authToken_ = other.authToken_;
    id_ = other.id_;
    name_ = other.name_;
  }

  public SystemInfo Clone() {
    return new SystemInfo(this);
  }

  /// <summary>Field number for the "baseUri" field.</summary>
  public const int BaseUriFieldNumber = 1;
  public string BaseUri {
    get { return baseUri_; }
    set {
      // CheckNotNull throws on null, which keeps all four fields non-null; the unguarded .Length
      // calls in the other methods rely on this.
      baseUri_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "authToken" field.</summary>
  public const int AuthTokenFieldNumber = 2;
  public string AuthToken {
    get { return authToken_; }
    set {
      authToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "id" field.</summary>
  public const int IdFieldNumber = 3;
  public string Id {
    get { return id_; }
    set {
      id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "name" field.</summary>
  public const int NameFieldNumber = 4;
  public string Name {
    get { return name_; }
    set {
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public override bool Equals(object other) {
    return Equals(other as SystemInfo);
  }

  public bool Equals(SystemInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // String != compares by value, so two separate instances with the same text are equal.
    if (BaseUri != other.BaseUri) return false;
    if (AuthToken != other.AuthToken) return false;
    if (Id != other.Id) return false;
    if (Name != other.Name) return false;
    return true;
  }

  public override int GetHashCode() {
    // Only non-empty fields are mixed in, so an all-empty message hashes to 1. This stays
    // consistent with Equals, because empty strings compare equal.
    int hash = 1;
    if (BaseUri.Length != 0) hash ^= BaseUri.GetHashCode();
    if (AuthToken.Length != 0) hash ^= AuthToken.GetHashCode();
    if (Id.Length != 0) hash ^= Id.GetHashCode();
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    if (BaseUri.Length != 0) {
      // Tag 10 is (field 1 << 3) | wire type 2, which marks a length-delimited value. Likewise,
      // 18, 26 and 34 encode fields 2, 3 and 4.
      output.WriteRawTag(10);
      output.WriteString(BaseUri);
    }
    if (AuthToken.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(AuthToken);
    }
    if (Id.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(Id);
    }
    if (Name.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(Name);
    }
  }

  public int CalculateSize() {
    int size = 0;
    if (BaseUri.Length != 0) {
      // Each present field costs one tag byte, since every tag is below 128, plus the length
      // prefix and UTF-8 bytes computed by ComputeStringSize. For example, BaseUri "ab" adds 1 + 1
      // + 2 = 4.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(BaseUri);
    }
    if (AuthToken.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AuthToken);
    }
    if (Id.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
    }
    if (Name.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
    }
    return size;
  }

  /// <summary>
  /// Non-empty fields from other overwrite this instance's fields, and empty ones leave existing
  /// values in place, so a merge can never clear a field.
  /// </summary>
  public void MergeFrom(SystemInfo other) {
    if (other == null) {
      return;
    }
    if (other.BaseUri.Length != 0) {
      BaseUri = other.BaseUri;
    }
    if (other.AuthToken.Length != 0) {
      AuthToken = other.AuthToken;
    }
    if (other.Id.Length != 0) {
      Id = other.Id;
    }
    if (other.Name.Length != 0) {
      Name = other.Name;
    }
  }

  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. Unknown tags are skipped and not
    // stored, so re-serializing drops them. A repeated tag overwrites the earlier value, so the
    // last occurrence wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 10: {
          BaseUri = input.ReadString();
          break;
        }
        case 18: {
          AuthToken = input.ReadString();
          break;
        }
        case 26: {
          Id = input.ReadString();
          break;
        }
        case 34: {
          Name = input.ReadString();
          break;
        }
      }
    }
  }

}

#endregion
}

#endregion Designer generated code
