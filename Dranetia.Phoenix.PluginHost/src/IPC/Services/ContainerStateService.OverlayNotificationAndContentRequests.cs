/*
 * Defines six protobuf request messages for the container state IPC service: drawing an overlay,
 * removing an overlay, turning video cell, video view and camera-on-screen notifications on or
 * off, launching content, and loading a data source at a given time. Every class has the same
 * shape. A static parser and a descriptor come from the shared reflection class at indexes 10 to
 * 16. A copy constructor backs Clone. Properties are paired with field-number constants, and there
 * is value equality and hashing. WriteTo and CalculateSize encode the message, and two MergeFrom
 * overloads combine or decode it. Fields holding their default (empty string, zero, false or null)
 * are never written and never overwrite anything during a merge, so the wire format cannot tell a
 * default value from a missing one.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {
  #region Messages

  /// <summary>
  /// draw overlay
  /// overlay does not exist, create it
  /// overlay already exist, update it
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class DrawOverlayRequest : pb::IMessage<DrawOverlayRequest> {
    /// <summary>
    /// Shared parser whose factory returns an empty DrawOverlayRequest; parsing then fills it
    /// through MergeFrom(CodedInputStream), so every parsed message starts from all-default fields.
    /// </summary>
    private static readonly pb::MessageParser<DrawOverlayRequest> _parser = new pb::MessageParser<DrawOverlayRequest>(() => new DrawOverlayRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<DrawOverlayRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 10 is this message's position in the descriptor's message list and must stay aligned
      // with the other classes, which take 11 to 16 in declaration order.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DrawOverlayRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DrawOverlayRequest(DrawOverlayRequest other) : this() {
      // Strings are immutable, so assigning the reference is enough; the shape fields below go
      // through their Clone methods so the copy does not share those instances with the source.
      overlayId_ = other.overlayId_;
      type_ = other.type_;
      // A null shape on the source stays null on the copy, because the check reads the backing
      // field before calling Clone.
      Line = other.line_ != null ? other.Line.Clone() : null;
      Rectangle = other.rectangle_ != null ? other.Rectangle.Clone() : null;
      Ellipse = other.ellipse_ != null ? other.Ellipse.Clone() : null;
      Polygon = other.polygon_ != null ? other.Polygon.Clone() : null;
      TextBox = other.textBox_ != null ? other.TextBox.Clone() : null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DrawOverlayRequest Clone() {
      return new DrawOverlayRequest(this);
    }

    /// <summary>Field number for the "overlayId" field.</summary>
    public const int OverlayIdFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string rather than null, so Length checks in WriteTo, CalculateSize and
    /// GetHashCode never have to guard against null.
    /// </summary>
    private string overlayId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string OverlayId {
      get { return overlayId_; }
      set {
        // Rejects null, keeping the non-null invariant that the rest of the class relies on; clear
        // the field by assigning the empty string instead.
        overlayId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 2;
    /// <summary>
    /// Zero is LINE, so a new request reports LINE as its type even though nothing has been set or
    /// read.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest.Types.OverlayType type_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest.Types.OverlayType Type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    /// <summary>Field number for the "line" field.</summary>
    public const int LineFieldNumber = 3;
    /// <summary>
    /// Shape payloads are five independent fields; Type and the shapes are stored, compared and
    /// serialized separately, so any number of them can be set at once.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Line line_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Line Line {
      get { return line_; }
      set {
        line_ = value;
      }
    }

    /// <summary>Field number for the "rectangle" field.</summary>
    public const int RectangleFieldNumber = 4;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle rectangle_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle Rectangle {
      get { return rectangle_; }
      set {
        rectangle_ = value;
      }
    }

    /// <summary>Field number for the "ellipse" field.</summary>
    public const int EllipseFieldNumber = 5;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Ellipse ellipse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Ellipse Ellipse {
      get { return ellipse_; }
      set {
        ellipse_ = value;
      }
    }

    /// <summary>Field number for the "polygon" field.</summary>
    public const int PolygonFieldNumber = 6;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.Polygon polygon_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.Polygon Polygon {
      get { return polygon_; }
      set {
        polygon_ = value;
      }
    }

    /// <summary>Field number for the "textBox" field.</summary>
    public const int TextBoxFieldNumber = 7;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox textBox_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox TextBox {
      get { return textBox_; }
      set {
        textBox_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // Casting with "as" turns a non-DrawOverlayRequest argument into null, which the typed
      // overload then reports as unequal.
      return Equals(other as DrawOverlayRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(DrawOverlayRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String inequality is ordinal, so overlay ids that differ only in case count as different.
      if (OverlayId != other.OverlayId) return false;
      if (Type != other.Type) return false;
      // object.Equals treats two null shapes as equal and a null against a non-null shape as
      // unequal, and otherwise defers to the shape's own Equals.
      if (!object.Equals(Line, other.Line)) return false;
      if (!object.Equals(Rectangle, other.Rectangle)) return false;
      if (!object.Equals(Ellipse, other.Ellipse)) return false;
      if (!object.Equals(Polygon, other.Polygon)) return false;
      if (!object.Equals(TextBox, other.TextBox)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only the non-default fields. Equal messages therefore hash the
      // same, and a field set to its default adds nothing, which matches Equals treating it like
      // an unset one.
      int hash = 1;
      if (OverlayId.Length != 0) hash ^= OverlayId.GetHashCode();
      if (Type != 0) hash ^= Type.GetHashCode();
      if (line_ != null) hash ^= Line.GetHashCode();
      if (rectangle_ != null) hash ^= Rectangle.GetHashCode();
      if (ellipse_ != null) hash ^= Ellipse.GetHashCode();
      if (polygon_ != null) hash ^= Polygon.GetHashCode();
      if (textBox_ != null) hash ^= TextBox.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Returns the JSON form meant for logs and debugging, not for parsing back.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Fields are written in field-number order and only when they differ from the default, so an
      // all-default request encodes to zero bytes.
      if (OverlayId.Length != 0) {
        // Tag 10 is field 1 shifted left three bits with wire type 2 (length-delimited): (1 << 3)
        // | 2 = 10.
        output.WriteRawTag(10);
        output.WriteString(OverlayId);
      }
      if (Type != 0) {
        // Tag 16 is (2 << 3) | 0, a varint; with Type LINE (0) this block is skipped and the
        // receiver sees LINE through the default.
        output.WriteRawTag(16);
        output.WriteEnum((int) Type);
      }
      if (line_ != null) {
        // Shape tags follow (n << 3) | 2 for fields 3 to 7: 26, 34, 42, 50, 58; WriteMessage
        // writes a length prefix before the shape's bytes.
        output.WriteRawTag(26);
        output.WriteMessage(Line);
      }
      if (rectangle_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Rectangle);
      }
      if (ellipse_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(Ellipse);
      }
      if (polygon_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(Polygon);
      }
      if (textBox_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(TextBox);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly the bytes WriteTo emits, because an enclosing message uses this size
      // for the length prefix it writes before this message.
      int size = 0;
      if (OverlayId.Length != 0) {
        // One tag byte plus the string size, which includes its length prefix: OverlayId "abc"
        // gives 1 + (1 + 3) = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OverlayId);
      }
      if (Type != 0) {
        // Enum values 0 to 4 each fit in one varint byte, so a non-default Type such as ELLIPSE
        // costs 1 + 1 = 2 bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
      }
      if (line_ != null) {
        // ComputeMessageSize adds the length prefix, so a Line encoding to 10 bytes contributes 1
        // tag + 1 length + 10 = 12 bytes.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Line);
      }
      if (rectangle_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Rectangle);
      }
      if (ellipse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ellipse);
      }
      if (polygon_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Polygon);
      }
      if (textBox_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TextBox);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(DrawOverlayRequest other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging can never reset OverlayId to "" or Type back
      // to LINE.
      if (other.OverlayId.Length != 0) {
        OverlayId = other.OverlayId;
      }
      if (other.Type != 0) {
        Type = other.Type;
      }
      if (other.line_ != null) {
        // An absent target shape is created empty first, so merging always combines into an
        // instance this message owns instead of adopting the other message's object.
        if (line_ == null) {
          line_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Line();
        }
        // The shape merges field by field through its own MergeFrom, so values already set on this
        // side survive where the other side holds defaults.
        Line.MergeFrom(other.Line);
      }
      if (other.rectangle_ != null) {
        if (rectangle_ == null) {
          rectangle_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle();
        }
        Rectangle.MergeFrom(other.Rectangle);
      }
      if (other.ellipse_ != null) {
        if (ellipse_ == null) {
          ellipse_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Ellipse();
        }
        Ellipse.MergeFrom(other.Ellipse);
      }
      if (other.polygon_ != null) {
        if (polygon_ == null) {
          polygon_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Polygon();
        }
        Polygon.MergeFrom(other.Polygon);
      }
      if (other.textBox_ != null) {
        if (textBox_ == null) {
          textBox_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox();
        }
        TextBox.MergeFrom(other.TextBox);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
      // loop; a nested message read through ReadMessage stops at its own length.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized tags, including known field numbers sent with an unexpected wire type,
            // are read past and dropped, not kept on the message.
            input.SkipLastField();
            break;
          case 10: {
            OverlayId = input.ReadString();
            break;
          }
          case 16: {
            // The raw integer is cast without a range check, so a value outside 0 to 4 is kept as
            // that number of the enum type rather than rejected.
            type_ = (global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest.Types.OverlayType) input.ReadEnum();
            break;
          }
          case 26: {
            // When a shape tag repeats in the input, the second occurrence merges into the
            // instance created by the first instead of replacing it.
            if (line_ == null) {
              line_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Line();
            }
            input.ReadMessage(line_);
            break;
          }
          case 34: {
            if (rectangle_ == null) {
              rectangle_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle();
            }
            input.ReadMessage(rectangle_);
            break;
          }
          case 42: {
            if (ellipse_ == null) {
              ellipse_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Ellipse();
            }
            input.ReadMessage(ellipse_);
            break;
          }
          case 50: {
            if (polygon_ == null) {
              polygon_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Polygon();
            }
            input.ReadMessage(polygon_);
            break;
          }
          case 58: {
            if (textBox_ == null) {
              textBox_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox();
            }
            input.ReadMessage(textBox_);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the DrawOverlayRequest message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static partial class Types {
      /// <summary>
      /// Values 0 to 4 are on the wire as integers, so renumbering or reusing a value changes how
      /// requests already encoded by other peers are read.
      /// </summary>
      public enum OverlayType {
        [pbr::OriginalName("LINE")] LINE = 0,
        [pbr::OriginalName("ELLIPSE")] ELLIPSE = 1,
        [pbr::OriginalName("TEXTBOX")] TEXTBOX = 2,
        [pbr::OriginalName("RECTANGLE")] RECTANGLE = 3,
        [pbr::OriginalName("POLYGON")] POLYGON = 4,
      }

    }
    #endregion

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class RemoveOverlayRequest : pb::IMessage<RemoveOverlayRequest> {
    /// <summary>
    /// Parsing with this parser yields a request whose OverlayId is "" when the input has no field
    /// 1.
    /// </summary>
    private static readonly pb::MessageParser<RemoveOverlayRequest> _parser = new pb::MessageParser<RemoveOverlayRequest>(() => new RemoveOverlayRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<RemoveOverlayRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 11 in the shared descriptor's message list, directly after DrawOverlayRequest.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RemoveOverlayRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RemoveOverlayRequest(RemoveOverlayRequest other) : this() {
      // Copies the reference of the immutable string; the message has no other state to copy.
      overlayId_ = other.overlayId_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RemoveOverlayRequest Clone() {
      return new RemoveOverlayRequest(this);
    }

    /// <summary>Field number for the "overlayId" field.</summary>
    public const int OverlayIdFieldNumber = 1;
    private string overlayId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string OverlayId {
      get { return overlayId_; }
      set {
        // Same null rule as DrawOverlayRequest.OverlayId; "" is the value that encodes as absent.
        overlayId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as RemoveOverlayRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(RemoveOverlayRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (OverlayId != other.OverlayId) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // An empty id leaves the hash at its starting value 1, the same as a fresh instance.
      if (OverlayId.Length != 0) hash ^= OverlayId.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (OverlayId.Length != 0) {
        // Tag 10 marks field 1 as length-delimited, matching the OverlayId field number constant.
        output.WriteRawTag(10);
        output.WriteString(OverlayId);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (OverlayId.Length != 0) {
        // A 36-character id costs 1 + (1 + 36) = 38 bytes, since lengths up to 127 need one prefix
        // byte.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OverlayId);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(RemoveOverlayRequest other) {
      if (other == null) {
        return;
      }
      // An empty id on the other side leaves this one unchanged.
      if (other.OverlayId.Length != 0) {
        OverlayId = other.OverlayId;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any field other than tag 10 is skipped, so a sender with extra fields can still be
            // read by this class.
            input.SkipLastField();
            break;
          case 10: {
            OverlayId = input.ReadString();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Requests video cell notifications from the host.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class VideoCellNotificationsRequest : pb::IMessage<VideoCellNotificationsRequest> {
    /// <summary>
    /// Parsed requests start with WantNotifications false and NotificationInterval 0 before input
    /// is applied.
    /// </summary>
    private static readonly pb::MessageParser<VideoCellNotificationsRequest> _parser = new pb::MessageParser<VideoCellNotificationsRequest>(() => new VideoCellNotificationsRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<VideoCellNotificationsRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 12 in the shared descriptor's message list.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[12]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public VideoCellNotificationsRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public VideoCellNotificationsRequest(VideoCellNotificationsRequest other) : this() {
      // Both fields are value types, so plain assignment gives a fully independent copy.
      wantNotifications_ = other.wantNotifications_;
      notificationInterval_ = other.notificationInterval_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public VideoCellNotificationsRequest Clone() {
      return new VideoCellNotificationsRequest(this);
    }

    /// <summary>Field number for the "want_notifications" field.</summary>
    public const int WantNotificationsFieldNumber = 1;
    private bool wantNotifications_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool WantNotifications {
      get { return wantNotifications_; }
      set {
        wantNotifications_ = value;
      }
    }

    /// <summary>Field number for the "notification_interval" field.</summary>
    public const int NotificationIntervalFieldNumber = 2;
    /// <summary>
    /// A signed 32-bit value; zero is not written and so cannot be told apart from an unset
    /// interval.
    /// </summary>
    private int notificationInterval_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int NotificationInterval {
      get { return notificationInterval_; }
      set {
        notificationInterval_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as VideoCellNotificationsRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(VideoCellNotificationsRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (WantNotifications != other.WantNotifications) return false;
      if (NotificationInterval != other.NotificationInterval) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // false and 0 contribute nothing; with both set, the two hashes are XORed into the starting
      // 1.
      if (WantNotifications != false) hash ^= WantNotifications.GetHashCode();
      if (NotificationInterval != 0) hash ^= NotificationInterval.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (WantNotifications != false) {
        // Tag 8 is (1 << 3) | 0: field 1 as a varint.
        output.WriteRawTag(8);
        output.WriteBool(WantNotifications);
      }
      if (NotificationInterval != 0) {
        // Tag 16 is (2 << 3) | 0; WriteInt32 sign-extends negative values.
        output.WriteRawTag(16);
        output.WriteInt32(NotificationInterval);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (WantNotifications != false) {
        // A true bool always takes one tag byte and one value byte.
        size += 1 + 1;
      }
      if (NotificationInterval != 0) {
        // Varint length grows with the value: 100 takes 1 byte (total 2), 300 takes 2 bytes (total
        // 3), and any negative value takes 10 bytes (total 11).
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(NotificationInterval);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(VideoCellNotificationsRequest other) {
      if (other == null) {
        return;
      }
      // Merging cannot turn notifications off, because false on the other side is the default and
      // is ignored.
      if (other.WantNotifications != false) {
        WantNotifications = other.WantNotifications;
      }
      // Likewise an interval of 0 on the other side keeps the current interval.
      if (other.NotificationInterval != 0) {
        NotificationInterval = other.NotificationInterval;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            // If field 1 appears more than once in the input, the last value read wins.
            WantNotifications = input.ReadBool();
            break;
          }
          case 16: {
            // Read as a signed 32-bit varint, matching how WriteTo encodes the value.
            NotificationInterval = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Requests video view notifications from the host.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class VideoViewNotificationsRequest : pb::IMessage<VideoViewNotificationsRequest> {
    private static readonly pb::MessageParser<VideoViewNotificationsRequest> _parser = new pb::MessageParser<VideoViewNotificationsRequest>(() => new VideoViewNotificationsRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<VideoViewNotificationsRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 13 in the shared descriptor's message list.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[13]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public VideoViewNotificationsRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public VideoViewNotificationsRequest(VideoViewNotificationsRequest other) : this() {
      // Only one bool field, so the copy is a single assignment.
      wantNotifications_ = other.wantNotifications_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public VideoViewNotificationsRequest Clone() {
      return new VideoViewNotificationsRequest(this);
    }

    /// <summary>Field number for the "want_notifications" field.</summary>
    public const int WantNotificationsFieldNumber = 1;
    private bool wantNotifications_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool WantNotifications {
      get { return wantNotifications_; }
      set {
        wantNotifications_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as VideoViewNotificationsRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(VideoViewNotificationsRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (WantNotifications != other.WantNotifications) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // true gives 1 XOR true.GetHashCode(); false leaves the hash at 1.
      if (WantNotifications != false) hash ^= WantNotifications.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (WantNotifications != false) {
        // Tag 8 encodes field 1 as a varint; a false value writes nothing, so the encoded request
        // is empty.
        output.WriteRawTag(8);
        output.WriteBool(WantNotifications);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (WantNotifications != false) {
        // Two bytes when true, zero otherwise.
        size += 1 + 1;
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(VideoViewNotificationsRequest other) {
      if (other == null) {
        return;
      }
      // Only a true value is copied, so a merge can switch notifications on but never off.
      if (other.WantNotifications != false) {
        WantNotifications = other.WantNotifications;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            // The last occurrence of field 1 in the input decides the value.
            WantNotifications = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Requests notifications from the host when the currently controlled camera is on the screen.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class CameraOnScreenNotificationRequest : pb::IMessage<CameraOnScreenNotificationRequest> {
    private static readonly pb::MessageParser<CameraOnScreenNotificationRequest> _parser = new pb::MessageParser<CameraOnScreenNotificationRequest>(() => new CameraOnScreenNotificationRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<CameraOnScreenNotificationRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 14 in the shared descriptor's message list.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[14]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CameraOnScreenNotificationRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CameraOnScreenNotificationRequest(CameraOnScreenNotificationRequest other) : this() {
      // A single bool, copied by value.
      wantNotifications_ = other.wantNotifications_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public CameraOnScreenNotificationRequest Clone() {
      return new CameraOnScreenNotificationRequest(this);
    }

    /// <summary>Field number for the "want_notifications" field.</summary>
    public const int WantNotificationsFieldNumber = 1;
    private bool wantNotifications_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool WantNotifications {
      get { return wantNotifications_; }
      set {
        wantNotifications_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as CameraOnScreenNotificationRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(CameraOnScreenNotificationRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (WantNotifications != other.WantNotifications) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (WantNotifications != false) hash ^= WantNotifications.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (WantNotifications != false) {
        output.WriteRawTag(8);
        // Writes tag 8 and the single byte 1 when true; nothing when false.
        output.WriteBool(WantNotifications);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (WantNotifications != false) {
        // Must stay in step with WriteTo: 1 tag byte + 1 value byte.
        size += 1 + 1;
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(CameraOnScreenNotificationRequest other) {
      if (other == null) {
        return;
      }
      // A false value on the other side leaves this request's value in place.
      if (other.WantNotifications != false) {
        WantNotifications = other.WantNotifications;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unknown fields are discarded; only field 1 as a varint is understood.
            input.SkipLastField();
            break;
          case 8: {
            WantNotifications = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class LaunchContentRequest : pb::IMessage<LaunchContentRequest> {
    private static readonly pb::MessageParser<LaunchContentRequest> _parser = new pb::MessageParser<LaunchContentRequest>(() => new LaunchContentRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<LaunchContentRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 15 in the shared descriptor's message list.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[15]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public LaunchContentRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public LaunchContentRequest(LaunchContentRequest other) : this() {
      // Null contents stay null; otherwise the copy receives the result of the contents' Clone
      // through the setter.
      Contents = other.contents_ != null ? other.Contents.Clone() : null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public LaunchContentRequest Clone() {
      return new LaunchContentRequest(this);
    }

    /// <summary>Field number for the "contents" field.</summary>
    public const int ContentsFieldNumber = 1;
    /// <summary>
    /// Null means absent: nothing is written for it, and it contributes nothing to the hash.
    /// </summary>
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContents contents_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContents Contents {
      get { return contents_; }
      set {
        contents_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as LaunchContentRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(LaunchContentRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Two requests without contents are equal, since object.Equals treats two nulls as equal.
      if (!object.Equals(Contents, other.Contents)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // With no contents the hash stays 1, the same as a fresh request.
      if (contents_ != null) hash ^= Contents.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (contents_ != null) {
        // Tag 10 marks field 1 as length-delimited, followed by the contents' length and bytes.
        output.WriteRawTag(10);
        output.WriteMessage(Contents);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (contents_ != null) {
        // Contents encoding to 200 bytes cost 1 tag + 2 length bytes + 200 = 203, since lengths
        // from 128 to 16383 need a two-byte prefix.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Contents);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(LaunchContentRequest other) {
      if (other == null) {
        return;
      }
      if (other.contents_ != null) {
        // Creates empty contents first so the merge goes into an instance owned by this request.
        if (contents_ == null) {
          contents_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContents();
        }
        // Merging goes field by field through the contents' own MergeFrom, so existing values
        // survive defaults on the other side.
        Contents.MergeFrom(other.Contents);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // Repeated field 1 in the input merges into the existing contents instead of replacing
            // them.
            if (contents_ == null) {
              contents_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContents();
            }
            // ReadMessage reads the length prefix and limits the nested read to that many bytes.
            input.ReadMessage(contents_);
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class LoadDataSourceAtTimeRequest : pb::IMessage<LoadDataSourceAtTimeRequest> {
    private static readonly pb::MessageParser<LoadDataSourceAtTimeRequest> _parser = new pb::MessageParser<LoadDataSourceAtTimeRequest>(() => new LoadDataSourceAtTimeRequest());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<LoadDataSourceAtTimeRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 16, the last message type used in this set.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.MessageTypes[16]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public LoadDataSourceAtTimeRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public LoadDataSourceAtTimeRequest(LoadDataSourceAtTimeRequest other) : this() {
      // A string reference and a long value, both copied directly.
      dataSourceId_ = other.dataSourceId_;
      startTimeUtcTicks_ = other.startTimeUtcTicks_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public LoadDataSourceAtTimeRequest Clone() {
      return new LoadDataSourceAtTimeRequest(this);
    }

    /// <summary>Field number for the "data_source_id" field.</summary>
    public const int DataSourceIdFieldNumber = 1;
    /// <summary>
    /// Starts as "", which encodes as absent; the setter rejects null.
    /// </summary>
    private string dataSourceId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string DataSourceId {
      get { return dataSourceId_; }
      set {
        dataSourceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "start_time_utc_ticks" field.</summary>
    public const int StartTimeUtcTicksFieldNumber = 2;
    /// <summary>
    /// Signed 64-bit value; zero is never written, so a start value of 0 cannot be told apart from
    /// no value.
    /// </summary>
    private long startTimeUtcTicks_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long StartTimeUtcTicks {
      get { return startTimeUtcTicks_; }
      set {
        startTimeUtcTicks_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as LoadDataSourceAtTimeRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(LoadDataSourceAtTimeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (DataSourceId != other.DataSourceId) return false;
      if (StartTimeUtcTicks != other.StartTimeUtcTicks) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (DataSourceId.Length != 0) hash ^= DataSourceId.GetHashCode();
      // The 0L comparison keeps the long from being narrowed; 0 adds nothing to the hash.
      if (StartTimeUtcTicks != 0L) hash ^= StartTimeUtcTicks.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (DataSourceId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(DataSourceId);
      }
      if (StartTimeUtcTicks != 0L) {
        output.WriteRawTag(16);
        // Tag 16 is field 2 as a varint; WriteInt64 encodes negative values in 10 bytes.
        output.WriteInt64(StartTimeUtcTicks);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (DataSourceId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DataSourceId);
      }
      if (StartTimeUtcTicks != 0L) {
        // Varint size depends on magnitude: a positive value at or above 2^56 but below 2^63 needs
        // 9 bytes, giving 1 + 9 = 10 for this field.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(StartTimeUtcTicks);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(LoadDataSourceAtTimeRequest other) {
      if (other == null) {
        return;
      }
      // An empty id on the other side keeps this request's id.
      if (other.DataSourceId.Length != 0) {
        DataSourceId = other.DataSourceId;
      }
      // A zero time on the other side keeps this request's time.
      if (other.StartTimeUtcTicks != 0L) {
        StartTimeUtcTicks = other.StartTimeUtcTicks;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // Goes through the setter, so the not-null check applies here as well.
            DataSourceId = input.ReadString();
            break;
          }
          case 16: {
            // Read as a signed 64-bit varint, the form WriteTo produces.
            StartTimeUtcTicks = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
