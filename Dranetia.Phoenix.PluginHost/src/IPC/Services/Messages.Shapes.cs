#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  #region Messages
  /// <summary>
  /// Two doubles sent as fixed 64-bit fields; Line, Rectangle and Ellipse use this class for every
  /// point they carry.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class NormalizedPoint : pb::IMessage<NormalizedPoint>
      , global::System.IEquatable<NormalizedPoint>, pb::IDeepCloneable<NormalizedPoint> {

    /// <summary>
    /// The factory lambda hands the parser a new all-zero instance for each parse, so parsing never
    /// reuses or changes an existing message.
    /// </summary>
    private static readonly pb::MessageParser<NormalizedPoint> _parser = new pb::MessageParser<NormalizedPoint>(() => new NormalizedPoint());

    /// <summary>
    /// The hard-coded tags 9 and 17 in WriteTo and MergeFrom are built from this number and
    /// YFieldNumber, so changing either one also means changing those tags.
    /// </summary>
    public const int XFieldNumber = 1;
    private double x_;
    public double X {
      get {
        return x_;
      }
      set {
        x_ = value;
      }
    }

    public const int YFieldNumber = 2;
    private double y_;
    public double Y {
      get {
        return y_;
      }
      set {
        y_ = value;
      }
    }

    /// <summary>
    /// A single shared parser: Parser.ParseFrom(bytes) creates an instance through the factory
    /// above and then calls MergeFrom(CodedInputStream) on it.
    /// </summary>
    public static pb::MessageParser<NormalizedPoint> Parser {
      get {
        return _parser;
      }
    }

    /// <summary>
    /// Returns entry 3 of MessagesReflection.Descriptor.MessageTypes. That index must match this
    /// class's position in the file descriptor, because reflection-based code such as the
    /// JsonFormatter call in ToString reads the schema from it.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      get {
        return MessagesReflection.Descriptor.MessageTypes[3];
      }
    }
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get {
        return Descriptor;
      }
    }

    public NormalizedPoint() {
    }

    /// <summary>
    /// Copies the two doubles directly; with no nested references, the new instance shares nothing
    /// with other.
    /// </summary>
    public NormalizedPoint(NormalizedPoint other)
        : this() {
      x_ = other.x_;
      y_ = other.y_;
    }

    public NormalizedPoint Clone() {
      return new NormalizedPoint(this);
    }

    public override bool Equals(object other) {
      return Equals(other as NormalizedPoint);
    }

    /// <summary>
    /// Compares the doubles exactly, with no tolerance: a coordinate computed as 0.1 + 0.2 does not
    /// equal one set to 0.3, so points reached by different arithmetic can compare unequal.
    /// </summary>
    public bool Equals(NormalizedPoint other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (X != other.X) return false;
      if (Y != other.Y) return false;
      return true;
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of each non-zero coordinate, so equal points always hash
    /// alike. Equal X and Y cancel: (2.5, 2.5) hashes to 1, the same as (0, 0), but Equals still
    /// tells them apart.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (X != 0D) hash ^= X.GetHashCode();
      if (Y != 0D) hash ^= Y.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON text through the protobuf diagnostic formatter, for logs and
    /// debugging.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Each non-zero coordinate goes out as a tag byte followed by 8 little-endian bytes. A
    /// coordinate of 0 is left out, so (0, 3) encodes as only the tag 17 and its double, 9 bytes in
    /// all.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (X != 0D) {
        // Tag 9 = (1 << 3) | 1, which is field 1 with wire type 1 (fixed 64-bit); tag 17 below is
        // field 2 with the same wire type.
        output.WriteRawTag(9);
        output.WriteDouble(X);
      }
      if (Y != 0D) {
        output.WriteRawTag(17);
        output.WriteDouble(Y);
      }
    }

    /// <summary>
    /// Must agree byte for byte with WriteTo, because enclosing messages write the length prefix
    /// from this value. Each coordinate that is present costs one tag byte plus eight data bytes,
    /// so a point with both set is 18 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (X != 0D) {
        size += 1 + 8;
      }
      if (Y != 0D) {
        size += 1 + 8;
      }
      return size;
    }

    /// <summary>
    /// Copies only non-zero coordinates, so a merge can never reset a field to 0. Merging (0, 4)
    /// into (7, 1) gives (7, 4). A null source leaves this instance unchanged.
    /// </summary>
    public void MergeFrom(NormalizedPoint other) {
      if (other == null) {
        return;
      }
      if (other.X != 0D) {
        X = other.X;
      }
      if (other.Y != 0D) {
        Y = other.Y;
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input or of the current length-limited
    /// nested message. A tag that appears more than once overwrites the earlier value, so the last
    /// occurrence wins.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Skips the whole value of any unknown tag. This includes a known field number sent
            // with a different wire type: X sent as a varint arrives as tag 8 and is skipped, not
            // read.
            input.SkipLastField();
            break;
          case 9: {
            X = input.ReadDouble();
            break;
          }
          case 17: {
            Y = input.ReadDouble();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Four unsigned channels sent as varints. Nothing here limits them to 0–255, so larger values
  /// are stored and encoded exactly as given.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ArgbColor : pb::IMessage<ArgbColor>
      , global::System.IEquatable<ArgbColor>, pb::IDeepCloneable<ArgbColor> {

    private static readonly pb::MessageParser<ArgbColor> _parser = new pb::MessageParser<ArgbColor>(() => new ArgbColor());

    /// <summary>
    /// Field numbers 1–4 map to the raw tags 8, 16, 24 and 32 used in WriteTo and MergeFrom.
    /// </summary>
    public const int AFieldNumber = 1;
    private uint a_;
    public uint A {
      get {
        return a_;
      }
      set {
        a_ = value;
      }
    }

    public const int RFieldNumber = 2;
    private uint r_;
    public uint R {
      get {
        return r_;
      }
      set {
        r_ = value;
      }
    }

    public const int GFieldNumber = 3;
    private uint g_;
    public uint G {
      get {
        return g_;
      }
      set {
        g_ = value;
      }
    }

    public const int BFieldNumber = 4;
    private uint b_;
    public uint B {
      get {
        return b_;
      }
      set {
        b_ = value;
      }
    }

    public static pb::MessageParser<ArgbColor> Parser {
      get {
        return _parser;
      }
    }

    public static pbr::MessageDescriptor Descriptor {
      get {
        // Entry 4 of the same reflection descriptor list; it must stay aligned with this class's
        // position there.
        return MessagesReflection.Descriptor.MessageTypes[4];
      }
    }
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get {
        return Descriptor;
      }
    }

    public ArgbColor() {
    }

    public ArgbColor(ArgbColor other)
        : this() {
      a_ = other.a_;
      r_ = other.r_;
      g_ = other.g_;
      b_ = other.b_;
    }

    public ArgbColor Clone() {
      return new ArgbColor(this);
    }

    public override bool Equals(object other) {
      return Equals(other as ArgbColor);
    }

    /// <summary>
    /// Channels are compared one by one, so colors are equal only when all four match exactly.
    /// </summary>
    public bool Equals(ArgbColor other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (A != other.A) return false;
      if (R != other.R) return false;
      if (G != other.G) return false;
      if (B != other.B) return false;
      return true;
    }

    /// <summary>
    /// Same XOR scheme as NormalizedPoint: zero channels add nothing, and two channels with equal
    /// non-zero values cancel each other.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (A != 0) hash ^= A.GetHashCode();
      if (R != 0) hash ^= R.GetHashCode();
      if (G != 0) hash ^= G.GetHashCode();
      if (B != 0) hash ^= B.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Tags 8, 16, 24 and 32 are fields 1–4 with wire type 0 (varint). Zero channels are omitted,
    /// so a color with all four channels at 0 serializes to zero bytes.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (A != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(A);
      }
      if (R != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(R);
      }
      if (G != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(G);
      }
      if (B != 0) {
        output.WriteRawTag(32);
        output.WriteUInt32(B);
      }
    }

    /// <summary>
    /// The varint length grows with the value: 127 takes 1 byte and 255 takes 2. A = 255 with the
    /// other channels at 0 therefore sizes to 1 + 2 = 3 bytes, and uint.MaxValue takes 5 data
    /// bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (A != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(A);
      }
      if (R != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(R);
      }
      if (G != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(G);
      }
      if (B != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(B);
      }
      return size;
    }

    /// <summary>
    /// Only non-zero channels are copied, so a merge cannot set a channel back to 0; use the
    /// setters for that.
    /// </summary>
    public void MergeFrom(ArgbColor other) {
      if (other == null) {
        return;
      }
      if (other.A != 0) {
        A = other.A;
      }
      if (other.R != 0) {
        R = other.R;
      }
      if (other.G != 0) {
        G = other.G;
      }
      if (other.B != 0) {
        B = other.B;
      }
    }

    /// <summary>
    /// Each known tag reads one varint into its channel. Any other tag, including a channel sent
    /// with a non-varint wire type, is skipped.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            A = input.ReadUInt32();
            break;
          }
          case 16: {
            R = input.ReadUInt32();
            break;
          }
          case 24: {
            G = input.ReadUInt32();
            break;
          }
          case 32: {
            B = input.ReadUInt32();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Holds two optional nested points, a thickness and an optional color. A null nested field means
  /// absent, and that is distinct from a present message whose values are all zero.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Line : pb::IMessage<Line>
      , global::System.IEquatable<Line>, pb::IDeepCloneable<Line> {

    private static readonly pb::MessageParser<Line> _parser = new pb::MessageParser<Line>(() => new Line());

    public const int StartFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint start_;
    /// <summary>
    /// The setter stores the reference as given. Null is allowed and drops the field from the
    /// output. A non-null point may end up shared with other messages, whereas Clone gives each
    /// copy its own instance.
    /// </summary>
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint Start {
      get {
        return start_;
      }
      set {
        start_ = value;
      }
    }

    public const int EndFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint end_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint End {
      get {
        return end_;
      }
      set {
        end_ = value;
      }
    }

    public const int ThicknessFieldNumber = 3;
    private double thickness_;
    public double Thickness {
      get {
        return thickness_;
      }
      set {
        thickness_ = value;
      }
    }

    public const int ColorFieldNumber = 4;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor color_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor Color {
      get {
        return color_;
      }
      set {
        color_ = value;
      }
    }

    public static pb::MessageParser<Line> Parser {
      get {
        return _parser;
      }
    }

    public static pbr::MessageDescriptor Descriptor {
      get {
        // Entry 5 of the reflection descriptor list.
        return MessagesReflection.Descriptor.MessageTypes[5];
      }
    }
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get {
        return Descriptor;
      }
    }

    public Line() {
    }

    /// <summary>
    /// Deep copy: each non-null nested message is cloned, so changing the clone's Start.X leaves
    /// the source untouched. Nested messages that are null in the source stay null.
    /// </summary>
    public Line(Line other)
        : this() {
      Start = other.start_ != null ? other.Start.Clone() : null;
      End = other.end_ != null ? other.End.Clone() : null;
      thickness_ = other.thickness_;
      Color = other.color_ != null ? other.Color.Clone() : null;
    }

    public Line Clone() {
      return new Line(this);
    }

    public override bool Equals(object other) {
      return Equals(other as Line);
    }

    /// <summary>
    /// object.Equals handles null on either side and otherwise calls the nested type's Equals. A
    /// null Start therefore differs from a present (0, 0) Start.
    /// </summary>
    public bool Equals(Line other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Start, other.Start)) return false;
      if (!object.Equals(End, other.End)) return false;
      if (Thickness != other.Thickness) return false;
      if (!object.Equals(Color, other.Color)) return false;
      return true;
    }

    /// <summary>
    /// Presence is tested on the backing fields. A present all-zero point still XORs in its own
    /// hash, which is 1, so it hashes differently from a missing point.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (start_ != null) hash ^= Start.GetHashCode();
      if (end_ != null) hash ^= End.GetHashCode();
      if (Thickness != 0D) hash ^= Thickness.GetHashCode();
      if (color_ != null) hash ^= Color.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Nested messages are written as tag, then length, then body through WriteMessage. A present
    /// (0, 0) point still costs two bytes (tag 10 and length 0), while a null point costs none.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (start_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Start);
      }
      if (end_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(End);
      }
      if (Thickness != 0D) {
        // Tag 25 = (3 << 3) | 1: field 3 as fixed 64-bit. Tags 10, 18 and 34 are fields 1, 2 and 4
        // with wire type 2 (length-delimited).
        output.WriteRawTag(25);
        output.WriteDouble(Thickness);
      }
      if (color_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Color);
      }
    }

    /// <summary>
    /// ComputeMessageSize includes the length prefix. Start = (1, 0) therefore adds 1 tag byte + 1
    /// length byte + 9 body bytes = 11 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (start_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Start);
      }
      if (end_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(End);
      }
      if (Thickness != 0D) {
        size += 1 + 8;
      }
      if (color_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Color);
      }
      return size;
    }

    /// <summary>
    /// Nested fields are merged recursively, not replaced. If this side has none, a new instance is
    /// created first and only the source's non-zero values are copied into it, so this message
    /// never keeps a reference to other's nested objects.
    /// </summary>
    public void MergeFrom(Line other) {
      if (other == null) {
        return;
      }
      if (other.start_ != null) {
        if (start_ == null) {
          start_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
        }
        Start.MergeFrom(other.Start);
      }
      if (other.end_ != null) {
        if (end_ == null) {
          end_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
        }
        End.MergeFrom(other.End);
      }
      if (other.Thickness != 0D) {
        Thickness = other.Thickness;
      }
      if (other.color_ != null) {
        if (color_ == null) {
          color_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
        }
        Color.MergeFrom(other.Color);
      }
    }

    /// <summary>
    /// Nested fields are read into the existing instance, or into a new one if none exists. A
    /// nested field that appears twice on the wire is therefore merged, not replaced.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            if (start_ == null) {
              start_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
            }
            input.ReadMessage(start_);
            break;
          }
          case 18: {
            if (end_ == null) {
              end_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
            }
            input.ReadMessage(end_);
            break;
          }
          case 25: {
            Thickness = input.ReadDouble();
            break;
          }
          case 34: {
            if (color_ == null) {
              color_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
            }
            input.ReadMessage(color_);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Fields 1–4 match Line's wire layout (point, point, double, color), plus a fill color at field
  /// 5. Bytes written by a Line therefore parse as a Rectangle with no fill color. The corners are
  /// not checked for order.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Rectangle : pb::IMessage<Rectangle>
      , global::System.IEquatable<Rectangle>, pb::IDeepCloneable<Rectangle> {

    private static readonly pb::MessageParser<Rectangle> _parser = new pb::MessageParser<Rectangle>(() => new Rectangle());

    public const int UpperLeftFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint upperLeft_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint UpperLeft {
      get {
        return upperLeft_;
      }
      set {
        upperLeft_ = value;
      }
    }

    public const int BottomRightFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint bottomRight_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint BottomRight {
      get {
        return bottomRight_;
      }
      set {
        bottomRight_ = value;
      }
    }

    public const int BorderThicknessFieldNumber = 3;
    private double borderThickness_;
    public double BorderThickness {
      get {
        return borderThickness_;
      }
      set {
        borderThickness_ = value;
      }
    }

    public const int BorderColorFieldNumber = 4;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor borderColor_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor BorderColor {
      get {
        return borderColor_;
      }
      set {
        borderColor_ = value;
      }
    }

    public const int FillColorFieldNumber = 5;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor fillColor_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor FillColor {
      get {
        return fillColor_;
      }
      set {
        fillColor_ = value;
      }
    }

    public static pb::MessageParser<Rectangle> Parser {
      get {
        return _parser;
      }
    }

    public static pbr::MessageDescriptor Descriptor {
      get {
        // Entry 6 of the reflection descriptor list.
        return MessagesReflection.Descriptor.MessageTypes[6];
      }
    }
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get {
        return Descriptor;
      }
    }

    public Rectangle() {
    }

    /// <summary>
    /// Clones both corners and both colors; a field that is null in the source stays null in the
    /// copy.
    /// </summary>
    public Rectangle(Rectangle other)
        : this() {
      UpperLeft = other.upperLeft_ != null ? other.UpperLeft.Clone() : null;
      BottomRight = other.bottomRight_ != null ? other.BottomRight.Clone() : null;
      borderThickness_ = other.borderThickness_;
      BorderColor = other.borderColor_ != null ? other.BorderColor.Clone() : null;
      FillColor = other.fillColor_ != null ? other.FillColor.Clone() : null;
    }

    public Rectangle Clone() {
      return new Rectangle(this);
    }

    public override bool Equals(object other) {
      return Equals(other as Rectangle);
    }

    /// <summary>
    /// Each nested field is compared by value through object.Equals, so two rectangles built from
    /// separate but equal point objects are equal.
    /// </summary>
    public bool Equals(Rectangle other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(UpperLeft, other.UpperLeft)) return false;
      if (!object.Equals(BottomRight, other.BottomRight)) return false;
      if (BorderThickness != other.BorderThickness) return false;
      if (!object.Equals(BorderColor, other.BorderColor)) return false;
      if (!object.Equals(FillColor, other.FillColor)) return false;
      return true;
    }

    /// <summary>
    /// If BorderColor and FillColor hold equal values, their hashes cancel in the XOR and
    /// contribute nothing.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (upperLeft_ != null) hash ^= UpperLeft.GetHashCode();
      if (bottomRight_ != null) hash ^= BottomRight.GetHashCode();
      if (BorderThickness != 0D) hash ^= BorderThickness.GetHashCode();
      if (borderColor_ != null) hash ^= BorderColor.GetHashCode();
      if (fillColor_ != null) hash ^= FillColor.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Fields are written in field-number order 1 to 5. Tag 42 = (5 &lt;&lt; 3) | 2 carries the
    /// fill color as a length-delimited message.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (upperLeft_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(UpperLeft);
      }
      if (bottomRight_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(BottomRight);
      }
      if (BorderThickness != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(BorderThickness);
      }
      if (borderColor_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(BorderColor);
      }
      if (fillColor_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(FillColor);
      }
    }

    /// <summary>
    /// A rectangle whose only set field is BorderThickness = 2 sizes to 1 + 8 = 9 bytes; every
    /// other field is null or zero and adds nothing.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (upperLeft_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UpperLeft);
      }
      if (bottomRight_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BottomRight);
      }
      if (BorderThickness != 0D) {
        size += 1 + 8;
      }
      if (borderColor_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BorderColor);
      }
      if (fillColor_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillColor);
      }
      return size;
    }

    /// <summary>
    /// Merging a source whose BorderThickness is 0 keeps this instance's thickness, and a null
    /// color in the source leaves this instance's color as it was.
    /// </summary>
    public void MergeFrom(Rectangle other) {
      if (other == null) {
        return;
      }
      if (other.upperLeft_ != null) {
        if (upperLeft_ == null) {
          upperLeft_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
        }
        UpperLeft.MergeFrom(other.UpperLeft);
      }
      if (other.bottomRight_ != null) {
        if (bottomRight_ == null) {
          bottomRight_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
        }
        BottomRight.MergeFrom(other.BottomRight);
      }
      if (other.BorderThickness != 0D) {
        BorderThickness = other.BorderThickness;
      }
      if (other.borderColor_ != null) {
        if (borderColor_ == null) {
          borderColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
        }
        BorderColor.MergeFrom(other.BorderColor);
      }
      if (other.fillColor_ != null) {
        if (fillColor_ == null) {
          fillColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
        }
        FillColor.MergeFrom(other.FillColor);
      }
    }

    /// <summary>
    /// Reads corners and colors into existing or newly created nested instances. The double at tag
    /// 25 is overwritten each time that tag appears.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            if (upperLeft_ == null) {
              upperLeft_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
            }
            input.ReadMessage(upperLeft_);
            break;
          }
          case 18: {
            if (bottomRight_ == null) {
              bottomRight_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
            }
            input.ReadMessage(bottomRight_);
            break;
          }
          case 25: {
            BorderThickness = input.ReadDouble();
            break;
          }
          case 34: {
            if (borderColor_ == null) {
              borderColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
            }
            input.ReadMessage(borderColor_);
            break;
          }
          case 42: {
            if (fillColor_ == null) {
              fillColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
            }
            input.ReadMessage(fillColor_);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Field for field, this class has the same wire layout as Rectangle (numbers, types and tags),
  /// so bytes written by one parse into the other. The corner points are kept as given, with no
  /// ordering check.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Ellipse : pb::IMessage<Ellipse>
      , global::System.IEquatable<Ellipse>, pb::IDeepCloneable<Ellipse> {

    private static readonly pb::MessageParser<Ellipse> _parser = new pb::MessageParser<Ellipse>(() => new Ellipse());

    public const int UpperLeftFieldNumber = 1;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint upperLeft_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint UpperLeft {
      get {
        return upperLeft_;
      }
      set {
        upperLeft_ = value;
      }
    }

    public const int BottomRightFieldNumber = 2;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint bottomRight_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint BottomRight {
      get {
        return bottomRight_;
      }
      set {
        bottomRight_ = value;
      }
    }

    public const int BorderThicknessFieldNumber = 3;
    private double borderThickness_;
    public double BorderThickness {
      get {
        return borderThickness_;
      }
      set {
        borderThickness_ = value;
      }
    }

    public const int BorderColorFieldNumber = 4;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor borderColor_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor BorderColor {
      get {
        return borderColor_;
      }
      set {
        borderColor_ = value;
      }
    }

    public const int FillColorFieldNumber = 5;
    private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor fillColor_;
    public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor FillColor {
      get {
        return fillColor_;
      }
      set {
        fillColor_ = value;
      }
    }

    public static pb::MessageParser<Ellipse> Parser {
      get {
        return _parser;
      }
    }

    public static pbr::MessageDescriptor Descriptor {
      get {
        // Entry 7 of the reflection descriptor list.
        return MessagesReflection.Descriptor.MessageTypes[7];
      }
    }
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get {
        return Descriptor;
      }
    }

    public Ellipse() {
    }

    /// <summary>
    /// Deep copy following the same pattern as Rectangle: non-null nested messages are cloned and
    /// the thickness is copied directly.
    /// </summary>
    public Ellipse(Ellipse other)
        : this() {
      UpperLeft = other.upperLeft_ != null ? other.UpperLeft.Clone() : null;
      BottomRight = other.bottomRight_ != null ? other.BottomRight.Clone() : null;
      borderThickness_ = other.borderThickness_;
      BorderColor = other.borderColor_ != null ? other.BorderColor.Clone() : null;
      FillColor = other.fillColor_ != null ? other.FillColor.Clone() : null;
    }

    public Ellipse Clone() {
      return new Ellipse(this);
    }

    /// <summary>
    /// The cast uses as, so a Rectangle with identical field values becomes null here and compares
    /// unequal to this Ellipse.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as Ellipse);
    }

    public bool Equals(Ellipse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(UpperLeft, other.UpperLeft)) return false;
      if (!object.Equals(BottomRight, other.BottomRight)) return false;
      if (BorderThickness != other.BorderThickness) return false;
      if (!object.Equals(BorderColor, other.BorderColor)) return false;
      if (!object.Equals(FillColor, other.FillColor)) return false;
      return true;
    }

    /// <summary>
    /// Same XOR scheme as Rectangle; a present all-zero corner contributes its hash of 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (upperLeft_ != null) hash ^= UpperLeft.GetHashCode();
      if (bottomRight_ != null) hash ^= BottomRight.GetHashCode();
      if (BorderThickness != 0D) hash ^= BorderThickness.GetHashCode();
      if (borderColor_ != null) hash ^= BorderColor.GetHashCode();
      if (fillColor_ != null) hash ^= FillColor.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the fields in field-number order. A thickness of 0 and null nested fields produce no
    /// bytes at all.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (upperLeft_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(UpperLeft);
      }
      if (bottomRight_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(BottomRight);
      }
      if (BorderThickness != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(BorderThickness);
      }
      if (borderColor_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(BorderColor);
      }
      if (fillColor_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(FillColor);
      }
    }

    /// <summary>
    /// Keep this in step with WriteTo. A present but empty color adds 2 bytes (one tag byte and a
    /// zero length).
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (upperLeft_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UpperLeft);
      }
      if (bottomRight_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BottomRight);
      }
      if (BorderThickness != 0D) {
        size += 1 + 8;
      }
      if (borderColor_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BorderColor);
      }
      if (fillColor_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillColor);
      }
      return size;
    }

    /// <summary>
    /// Nested fields merge recursively into instances this message owns, and scalar fields copy
    /// only when non-zero.
    /// </summary>
    public void MergeFrom(Ellipse other) {
      if (other == null) {
        return;
      }
      if (other.upperLeft_ != null) {
        if (upperLeft_ == null) {
          upperLeft_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
        }
        UpperLeft.MergeFrom(other.UpperLeft);
      }
      if (other.bottomRight_ != null) {
        if (bottomRight_ == null) {
          bottomRight_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
        }
        BottomRight.MergeFrom(other.BottomRight);
      }
      if (other.BorderThickness != 0D) {
        BorderThickness = other.BorderThickness;
      }
      if (other.borderColor_ != null) {
        if (borderColor_ == null) {
          borderColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
        }
        BorderColor.MergeFrom(other.BorderColor);
      }
      if (other.fillColor_ != null) {
        if (fillColor_ == null) {
          fillColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
        }
        FillColor.MergeFrom(other.FillColor);
      }
    }

    /// <summary>
    /// A known field number sent with a mismatched wire type goes to the default branch. For
    /// example, the thickness sent as tag 24 (field 3, varint) is skipped, leaving BorderThickness
    /// at its current value.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            if (upperLeft_ == null) {
              upperLeft_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
            }
            input.ReadMessage(upperLeft_);
            break;
          }
          case 18: {
            if (bottomRight_ == null) {
              bottomRight_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint();
            }
            input.ReadMessage(bottomRight_);
            break;
          }
          case 25: {
            BorderThickness = input.ReadDouble();
            break;
          }
          case 34: {
            if (borderColor_ == null) {
              borderColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
            }
            input.ReadMessage(borderColor_);
            break;
          }
          case 42: {
            if (fillColor_ == null) {
              fillColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
            }
            input.ReadMessage(fillColor_);
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
