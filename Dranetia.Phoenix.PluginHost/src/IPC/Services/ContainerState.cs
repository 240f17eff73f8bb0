/*
 * Defines the request messages for a container state service and implements the protobuf wire
 * format for each one by hand. Every class follows the same cycle: CalculateSize gives the byte
 * count, WriteTo emits tag and value pairs, MergeFrom(CodedInputStream) reads them back, and
 * MergeFrom(other) overlays one instance onto another. In proto3 style, fields holding their
 * default value (null sub-message, 0, or the zero enum member) are never written, never hashed and
 * never copied by a merge. Each class's static Descriptor resolves its schema by position in the
 * shared ContainerStateServiceReflection descriptor, so that order has to match the message
 * indices used here.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbd = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  #region Messages
  /// <summary>
  /// Message with no fields: any two non-null instances are equal, it serializes to zero bytes, and
  /// parsing skips every incoming field.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ExitJoystickModeRequest : pb::IMessage<ExitJoystickModeRequest> {
    /// <summary>
    /// One shared parser per type; its factory lambda builds a fresh empty instance for each parse,
    /// so parsed messages never share state.
    /// </summary>
    private static readonly pb::MessageParser<ExitJoystickModeRequest> _parser = new pb::MessageParser<ExitJoystickModeRequest>(() => new ExitJoystickModeRequest());
    public static pb::MessageParser<ExitJoystickModeRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      // Index 3 is this message's position among the file's message types; renumbering the schema
      // without updating these indices would attach the wrong descriptor, and JSON ToString output
      // would then be wrong.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[3]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ExitJoystickModeRequest() {
    }

    public ExitJoystickModeRequest(ExitJoystickModeRequest other) : this() {
    }

    public ExitJoystickModeRequest Clone() {
      return new ExitJoystickModeRequest(this);
    }

    public override bool Equals(object other) {
      return Equals(other as ExitJoystickModeRequest);
    }

    public bool Equals(ExitJoystickModeRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // With no fields to compare, any non-null instance of this type equals this one.
      return true;
    }

    public override int GetHashCode() {
      // The hash stays at the constant 1, which matches Equals treating all instances as equal.
      int hash = 1;
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes nothing, which agrees with CalculateSize returning 0.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
    }

    public int CalculateSize() {
      int size = 0;
      return size;
    }

    public void MergeFrom(ExitJoystickModeRequest other) {
      if (other == null) {
        return;
      }
    }

    /// <summary>
    /// Reads until ReadTag returns 0 at end of input; every tag falls to the default branch, so any
    /// content in the stream is consumed and discarded.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
        }
      }
    }

  }

  /// <summary>
  /// Carries a single optional PlaybackState sub-message as field 1; null means the field is absent
  /// and is never written.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class PlayRequest : pb::IMessage<PlayRequest> {
    private static readonly pb::MessageParser<PlayRequest> _parser = new pb::MessageParser<PlayRequest>(() => new PlayRequest());
    public static pb::MessageParser<PlayRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[4]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PlayRequest() {
    }

    public PlayRequest(PlayRequest other) : this() {
      // The copy constructor calls Clone on the sub-message instead of sharing the reference, so
      // later changes to the copy's PlaybackState leave the source alone.
      PlaybackState = other.playbackState_ != null ? other.PlaybackState.Clone() : null;
    }

    public PlayRequest Clone() {
      return new PlayRequest(this);
    }

    /// <summary>Field number for the "playbackState" field.</summary>
    public const int PlaybackStateFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.PlaybackState playbackState_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.PlaybackState PlaybackState {
      get { return playbackState_; }
      set {
        playbackState_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PlayRequest);
    }

    public bool Equals(PlayRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals handles the null cases: two absent sub-messages are equal, and one absent
      // and one present are not. Otherwise PlaybackState's own Equals decides.
      if (!object.Equals(PlaybackState, other.PlaybackState)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // An absent sub-message leaves the hash at 1, so it hashes the same as an empty request; a
      // present one XORs in its own hash.
      if (playbackState_ != null) hash ^= PlaybackState.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (playbackState_ != null) {
        // Tag 10 is field 1 with wire type 2 (length-delimited), i.e. (1 << 3) | 2; WriteMessage
        // then writes the length prefix followed by the body.
        output.WriteRawTag(10);
        output.WriteMessage(PlaybackState);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (playbackState_ != null) {
        // One tag byte plus ComputeMessageSize, which counts the length varint and the body. An
        // empty PlaybackState body gives 1 + 1 = 2 bytes: the tag and a zero length.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PlaybackState);
      }
      return size;
    }

    public void MergeFrom(PlayRequest other) {
      if (other == null) {
        return;
      }
      // A present sub-message in other is merged field by field into this one, creating an empty
      // target first if needed; it does not replace the existing instance.
      if (other.playbackState_ != null) {
        if (playbackState_ == null) {
          playbackState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PlaybackState();
        }
        PlaybackState.MergeFrom(other.PlaybackState);
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          // A repeated field-1 entry in the stream is read into the existing instance, so several
          // occurrences merge together rather than the last one winning outright.
          case 10: {
            if (playbackState_ == null) {
              playbackState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.PlaybackState();
            }
            input.ReadMessage(playbackState_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Same shape as PlayRequest: one optional SeekState sub-message in field 1, written under tag 10
  /// and omitted when null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SeekRequest : pb::IMessage<SeekRequest> {
    private static readonly pb::MessageParser<SeekRequest> _parser = new pb::MessageParser<SeekRequest>(() => new SeekRequest());
    public static pb::MessageParser<SeekRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[5]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SeekRequest() {
    }

    public SeekRequest(SeekRequest other) : this() {
      // Clones the SeekState so the copy and the source do not share a mutable sub-message.
      SeekState = other.seekState_ != null ? other.SeekState.Clone() : null;
    }

    public SeekRequest Clone() {
      return new SeekRequest(this);
    }

    /// <summary>Field number for the "seekState" field.</summary>
    public const int SeekStateFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekState seekState_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekState SeekState {
      get { return seekState_; }
      set {
        seekState_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SeekRequest);
    }

    public bool Equals(SeekRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(SeekState, other.SeekState)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (seekState_ != null) hash ^= SeekState.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Omitted when null, so a SeekRequest with no SeekState serializes to zero bytes.
      if (seekState_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(SeekState);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (seekState_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SeekState);
      }
      return size;
    }

    public void MergeFrom(SeekRequest other) {
      if (other == null) {
        return;
      }
      // Recursive merge: fields set in other.SeekState overwrite or extend this instance's
      // SeekState, and fields it leaves at default are kept.
      if (other.seekState_ != null) {
        if (seekState_ == null) {
          seekState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekState();
        }
        SeekState.MergeFrom(other.SeekState);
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
            if (seekState_ == null) {
              seekState_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekState();
            }
            input.ReadMessage(seekState_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Carries one double Speed in field 1; 0 is the default and is never written, so a speed of
  /// exactly zero cannot be told apart from an unset one on the wire.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SpeedAdjRequest : pb::IMessage<SpeedAdjRequest> {
    private static readonly pb::MessageParser<SpeedAdjRequest> _parser = new pb::MessageParser<SpeedAdjRequest>(() => new SpeedAdjRequest());
    public static pb::MessageParser<SpeedAdjRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[6]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SpeedAdjRequest() {
    }

    public SpeedAdjRequest(SpeedAdjRequest other) : this() {
      speed_ = other.speed_;
    }

    public SpeedAdjRequest Clone() {
      return new SpeedAdjRequest(this);
    }

    /// <summary>Field number for the "speed" field.</summary>
    public const int SpeedFieldNumber = 1;
    private double speed_;
    public double Speed {
      get { return speed_; }
      set {
        speed_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SpeedAdjRequest);
    }

    public bool Equals(SpeedAdjRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Plain double comparison, so positive and negative zero compare equal here.
      if (Speed != other.Speed) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero adds nothing, so a request with Speed 0 has hash 1, the same as a new instance.
      if (Speed != 0D) hash ^= Speed.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (Speed != 0D) {
        // Tag 9 is field 1 with wire type 1 (64-bit fixed), (1 << 3) | 1; WriteDouble then writes
        // eight little-endian bytes.
        output.WriteRawTag(9);
        output.WriteDouble(Speed);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Speed != 0D) {
        // Always 9 bytes when present: one tag byte plus eight for the double. For example, Speed
        // 1.5 becomes the byte 0x09 followed by its eight IEEE-754 bytes.
        size += 1 + 8;
      }
      return size;
    }

    public void MergeFrom(SpeedAdjRequest other) {
      if (other == null) {
        return;
      }
      // Merging never resets Speed to zero: if other.Speed is 0, this instance keeps its current
      // value.
      if (other.Speed != 0D) {
        Speed = other.Speed;
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 9: {
            // A repeated tag 9 overwrites, so the last Speed in the stream wins.
            Speed = input.ReadDouble();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Wraps one optional DataSources sub-message in field 1, with the same null-means-absent rule as
  /// the other single-message requests.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class InitiateDataSourcesRequest : pb::IMessage<InitiateDataSourcesRequest> {
    private static readonly pb::MessageParser<InitiateDataSourcesRequest> _parser = new pb::MessageParser<InitiateDataSourcesRequest>(() => new InitiateDataSourcesRequest());
    public static pb::MessageParser<InitiateDataSourcesRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[7]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public InitiateDataSourcesRequest() {
    }

    public InitiateDataSourcesRequest(InitiateDataSourcesRequest other) : this() {
      // Clones DataSources so the new request owns its own copy.
      DataSources = other.dataSources_ != null ? other.DataSources.Clone() : null;
    }

    public InitiateDataSourcesRequest Clone() {
      return new InitiateDataSourcesRequest(this);
    }

    /// <summary>Field number for the "dataSources" field.</summary>
    public const int DataSourcesFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSources dataSources_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSources DataSources {
      get { return dataSources_; }
      set {
        dataSources_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as InitiateDataSourcesRequest);
    }

    public bool Equals(InitiateDataSourcesRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(DataSources, other.DataSources)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (dataSources_ != null) hash ^= DataSources.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 10 again: field 1, length-delimited. Field numbers are per message, so the tag repeats
      // across these classes.
      if (dataSources_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(DataSources);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (dataSources_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DataSources);
      }
      return size;
    }

    public void MergeFrom(InitiateDataSourcesRequest other) {
      if (other == null) {
        return;
      }
      if (other.dataSources_ != null) {
        if (dataSources_ == null) {
          dataSources_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSources();
        }
        DataSources.MergeFrom(other.DataSources);
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          // Creates DataSources only when the first field-1 entry arrives, so a stream without it
          // leaves the property null.
          case 10: {
            if (dataSources_ == null) {
              dataSources_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSources();
            }
            input.ReadMessage(dataSources_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds one optional JoystickLimits sub-message as field 1, under the same serialize, merge and
  /// copy rules as the other wrappers.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SetJoystickLimitsRequest : pb::IMessage<SetJoystickLimitsRequest> {
    private static readonly pb::MessageParser<SetJoystickLimitsRequest> _parser = new pb::MessageParser<SetJoystickLimitsRequest>(() => new SetJoystickLimitsRequest());
    public static pb::MessageParser<SetJoystickLimitsRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[8]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetJoystickLimitsRequest() {
    }

    public SetJoystickLimitsRequest(SetJoystickLimitsRequest other) : this() {
      // Clones JoystickLimits, so the copy does not hold the same sub-message reference as the
      // source.
      JoystickLimits = other.joystickLimits_ != null ? other.JoystickLimits.Clone() : null;
    }

    public SetJoystickLimitsRequest Clone() {
      return new SetJoystickLimitsRequest(this);
    }

    /// <summary>Field number for the "joystickLimits" field.</summary>
    public const int JoystickLimitsFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickLimits joystickLimits_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickLimits JoystickLimits {
      get { return joystickLimits_; }
      set {
        joystickLimits_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SetJoystickLimitsRequest);
    }

    public bool Equals(SetJoystickLimitsRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(JoystickLimits, other.JoystickLimits)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (joystickLimits_ != null) hash ^= JoystickLimits.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Skipped when null; otherwise tag 10 is followed by the length-prefixed JoystickLimits
      // body.
      if (joystickLimits_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(JoystickLimits);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (joystickLimits_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(JoystickLimits);
      }
      return size;
    }

    public void MergeFrom(SetJoystickLimitsRequest other) {
      if (other == null) {
        return;
      }
      if (other.joystickLimits_ != null) {
        if (joystickLimits_ == null) {
          joystickLimits_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickLimits();
        }
        // Merges into this instance's JoystickLimits rather than swapping in other's reference, so
        // other keeps exclusive ownership of its sub-message.
        JoystickLimits.MergeFrom(other.JoystickLimits);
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
            if (joystickLimits_ == null) {
              joystickLimits_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickLimits();
            }
            input.ReadMessage(joystickLimits_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Positions an overlay with four scalar fields: an AnchorType enum (field 1), a double
  /// Percentage (field 2) and two int32 values Min and Max (fields 3 and 4). Each is omitted from
  /// the wire when it equals its default.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SetOverlayAnchorRequest : pb::IMessage<SetOverlayAnchorRequest> {
    private static readonly pb::MessageParser<SetOverlayAnchorRequest> _parser = new pb::MessageParser<SetOverlayAnchorRequest>(() => new SetOverlayAnchorRequest());
    public static pb::MessageParser<SetOverlayAnchorRequest> Parser { get { return _parser; } }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[9]; }
    }

    pbd::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetOverlayAnchorRequest() {
    }

    public SetOverlayAnchorRequest(SetOverlayAnchorRequest other) : this() {
      // Every field is a value type, so a plain field copy is a full, independent clone.
      anchorType_ = other.anchorType_;
      percentage_ = other.percentage_;
      min_ = other.min_;
      max_ = other.max_;
    }

    public SetOverlayAnchorRequest Clone() {
      return new SetOverlayAnchorRequest(this);
    }

    /// <summary>Field number for the "anchorType" field.</summary>
    public const int AnchorTypeFieldNumber = 1;
    /// <summary>
    /// INFRONT (0) is the default, so an unset AnchorType and an explicit INFRONT look the same and
    /// neither is ever written.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType anchorType_ = global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType.INFRONT;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType AnchorType {
      get { return anchorType_; }
      set {
        anchorType_ = value;
      }
    }

    /// <summary>Field number for the "percentage" field.</summary>
    public const int PercentageFieldNumber = 2;
    private double percentage_;
    public double Percentage {
      get { return percentage_; }
      set {
        percentage_ = value;
      }
    }

    /// <summary>Field number for the "min" field.</summary>
    public const int MinFieldNumber = 3;
    private int min_;
    public int Min {
      get { return min_; }
      set {
        min_ = value;
      }
    }

    /// <summary>Field number for the "max" field.</summary>
    public const int MaxFieldNumber = 4;
    private int max_;
    public int Max {
      get { return max_; }
      set {
        max_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SetOverlayAnchorRequest);
    }

    public bool Equals(SetOverlayAnchorRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The fields are compared in declaration order and the first mismatch returns false; the
      // result does not depend on that order.
      if (AnchorType != other.AnchorType) return false;
      if (Percentage != other.Percentage) return false;
      if (Min != other.Min) return false;
      if (Max != other.Max) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // Only non-default fields feed the XOR, so an all-default request hashes to 1.
      if (AnchorType != global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType.INFRONT) hash ^= AnchorType.GetHashCode();
      if (Percentage != 0D) hash ^= Percentage.GetHashCode();
      if (Min != 0) hash ^= Min.GetHashCode();
      if (Max != 0) hash ^= Max.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 8 is field 1 as a varint, (1 << 3) | 0; the enum is written as its integer value.
      if (AnchorType != global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType.INFRONT) {
        output.WriteRawTag(8);
        output.WriteEnum((int) AnchorType);
      }
      if (Percentage != 0D) {
        // Tag 17 is field 2 as a 64-bit fixed value, (2 << 3) | 1, taking eight bytes after the
        // tag.
        output.WriteRawTag(17);
        output.WriteDouble(Percentage);
      }
      if (Min != 0) {
        // Tag 24 is field 3 as a varint, (3 << 3) | 0. WriteInt32 sign-extends negatives, so a
        // negative Min costs ten bytes after the tag.
        output.WriteRawTag(24);
        output.WriteInt32(Min);
      }
      if (Max != 0) {
        // Tag 32 is field 4 as a varint, (4 << 3) | 0, with the same encoding as Min.
        output.WriteRawTag(32);
        output.WriteInt32(Max);
      }
    }

    public int CalculateSize() {
      // Totals the bytes WriteTo will emit. For AnchorType LEFT, Percentage 0, Min 5 and Max 0
      // that is (1 + 1) + (1 + 1) = 4 bytes, 08 01 18 05, because Percentage and Max are skipped.
      int size = 0;
      if (AnchorType != global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType.INFRONT) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) AnchorType);
      }
      if (Percentage != 0D) {
        size += 1 + 8;
      }
      if (Min != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Min);
      }
      if (Max != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Max);
      }
      return size;
    }

    public void MergeFrom(SetOverlayAnchorRequest other) {
      if (other == null) {
        return;
      }
      // Each scalar is copied only when other holds a non-default value, so a merge can set fields
      // but never clear one back to INFRONT, 0 or 0.0.
      if (other.AnchorType != global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType.INFRONT) {
        AnchorType = other.AnchorType;
      }
      if (other.Percentage != 0D) {
        Percentage = other.Percentage;
      }
      if (other.Min != 0) {
        Min = other.Min;
      }
      if (other.Max != 0) {
        Max = other.Max;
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
            // The raw integer is cast straight to the enum without a range check, so values
            // outside 0 to 4 are kept as unnamed numeric enum values.
            anchorType_ = (global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types.AnchorType) input.ReadEnum();
            break;
          }
          case 17: {
            // Repeated occurrences of a scalar field overwrite earlier ones; the last value in the
            // stream wins.
            Percentage = input.ReadDouble();
            break;
          }
          case 24: {
            Min = input.ReadInt32();
            break;
          }
          case 32: {
            Max = input.ReadInt32();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the SetOverlayAnchorRequest message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Types {
      /// <summary>
      /// The numeric values are the ones written on the wire, so renumbering a member would change
      /// how existing serialized requests are read; INFRONT must stay 0 because the default checks
      /// above compare against it.
      /// </summary>
      public enum AnchorType {
        INFRONT = 0,
        LEFT = 1,
        TOP = 2,
        RIGHT = 3,
        BOTTOM = 4,
      }

    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
