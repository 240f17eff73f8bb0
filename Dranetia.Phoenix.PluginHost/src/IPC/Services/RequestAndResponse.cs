/*
 * Defines the two messages shared by the services: Request, which has no fields and always
 * serializes to zero bytes, and Response, which carries a success flag as field 1 and a text
 * message as field 2. A static parser creates an empty instance that MergeFrom(CodedInputStream)
 * fills tag by tag. WriteTo and CalculateSize cover only non-default fields, and Equals and
 * GetHashCode compare those same fields. Both classes take their descriptors from
 * GenericReflection by index.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {
#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class Request : pb::IMessage<Request> {
  public static pb::MessageParser<Request> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor.MessageTypes[0]; }
  }
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public Request() {
  }

  public Request(Request other) : this() {
  }

  public Request Clone() {
    return new Request(this);
  }

  public override bool Equals(object other) {
    return Equals(other as Request);
  }

  public bool Equals(Request other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // With no fields to compare, any two non-null Request instances are equal.
    return true;
  }

  public override int GetHashCode() {
    int hash = 1;
    // A constant hash is consistent with Equals, which treats every Request as equal.
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
  }

  public int CalculateSize() {
    int size = 0;
    return size;
  }

  public void MergeFrom(Request other) {
    if (other == null) {
      return;
    }
  }

  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Request knows no tags, so every incoming field is skipped and the parse still succeeds
          // with an empty message.
          input.SkipLastField();
          break;
      }
    }
  }

  private static readonly pb::MessageParser<Request> _parser = new pb::MessageParser<Request>(() => new Request());
}

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class Response : pb::IMessage<Response> {
  public static pb::MessageParser<Response> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.GenericReflection.Descriptor.MessageTypes[1]; }
  }
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public Response() {
  }

  public Response(Response other) : this() {
    // A bool and an immutable string, so copying the fields gives an independent clone.
    didSucceed_ = other.didSucceed_;
    message_ = other.message_;
  }

  public Response Clone() {
    return new Response(this);
  }

  /// <summary>Field number for the "didSucceed" field.</summary>
  public const int DidSucceedFieldNumber = 1;
  private bool didSucceed_;
  public bool DidSucceed {
    get { return didSucceed_; }
    set {
      didSucceed_ = value;
    }
  }

  /// <summary>Field number for the "message" field.</summary>
  public const int MessageFieldNumber = 2;
  /// <summary>
  /// Starts as the empty string and the setter rejects null through CheckNotNull, so Message is
  /// never null and the code below reads Message.Length without a null check.
  /// </summary>
  private string message_ = "";
  public string Message {
    get { return message_; }
    set {
      message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public override bool Equals(object other) {
    return Equals(other as Response);
  }

  public bool Equals(Response other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (DidSucceed != other.DidSucceed) return false;
    if (Message != other.Message) return false;
    return true;
  }

  public override int GetHashCode() {
    int hash = 1;
    // Only non-default fields are mixed in, so a default Response, false with an empty message,
    // hashes to 1.
    if (DidSucceed != false) hash ^= DidSucceed.GetHashCode();
    if (Message.Length != 0) hash ^= Message.GetHashCode();
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    if (DidSucceed != false) {
      // Tag 8 is field 1 as a varint; tag 18 is (2 << 3) | 2, field 2 as a length-delimited
      // string.
      output.WriteRawTag(8);
      output.WriteBool(DidSucceed);
    }
    if (Message.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(Message);
    }
  }

  public int CalculateSize() {
    int size = 0;
    if (DidSucceed != false) {
      // A true bool costs one tag byte and one value byte. Example: DidSucceed true with Message
      // "ok" gives 2 + (1 tag + 1 length + 2 bytes) = 6.
      size += 1 + 1;
    }
    if (Message.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
    }
    return size;
  }

  public void MergeFrom(Response other) {
    if (other == null) {
      return;
    }
    // False and empty values in other never overwrite this instance, so a merge can set DidSucceed
    // to true but never back to false.
    if (other.DidSucceed != false) {
      DidSucceed = other.DidSucceed;
    }
    if (other.Message.Length != 0) {
      Message = other.Message;
    }
  }

  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          DidSucceed = input.ReadBool();
          break;
        }
        case 18: {
          // A repeated field 2 keeps the last string read; the setter's null check cannot trip
          // because ReadString returns a string.
          Message = input.ReadString();
          break;
        }
      }
    }
  }

  private static readonly pb::MessageParser<Response> _parser = new pb::MessageParser<Response>(() => new Response());
}

#endregion
}

#endregion Designer generated code
