/*
 * Defines seven protobuf message classes built on Google.Protobuf: a polygon of points with a
 * border thickness and two optional colors, a text box with font, wrap, color, two alignments and
 * a bounding rectangle, and four small data-source messages that carry lists, string pairs, ids
 * and numbers. Every class runs the same cycle. CalculateSize returns the exact byte count that
 * WriteTo will emit. MergeFrom(CodedInputStream) reads tags until the input ends and routes each
 * one to a field, and MergeFrom(other) folds another instance into this one. A field holding its
 * default value (0, false, empty string, null or the enum member numbered 0) is never written, so
 * a reader cannot tell it apart from a field that was never set.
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
/// Holds a list of points, a border thickness and two optional colors. WriteTo, CalculateSize, both
/// MergeFrom overloads, Equals and GetHashCode must all stay in step on the same four fields and
/// their wire tags.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class Polygon : pb::IMessage<Polygon> {
  /// <summary>
  /// The parser is shared by every caller, and its factory builds an empty Polygon for each parse
  /// before MergeFrom(CodedInputStream) fills it in.
  /// </summary>
  private static readonly pb::MessageParser<Polygon> _parser = new pb::MessageParser<Polygon>(() => new Polygon());

  // Field number for the "points" field.
  public const int PointsFieldNumber = 1;
  /// <summary>
  /// Tag 10 is field 1 shifted left by three bits with wire type 2 (length-delimited), so each
  /// point goes on the wire as its own tag, length and body. The one codec drives writing, sizing
  /// and reading of the list.
  /// </summary>
  private static readonly pb::FieldCodec<global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint> _repeated_points_codec
      = pb::FieldCodec.ForMessage(10, global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint.Parser);
  /// <summary>
  /// The list is readonly and is replaced only in the copy constructor; Points hands out this live
  /// list, so callers add to or clear it rather than swap it.
  /// </summary>
  private readonly pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint> points_ = new pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint>();

  // Field number for the "border_thickness" field.
  public const int BorderThicknessFieldNumber = 3;
  /// <summary>
  /// A thickness of 0 is the default and is never put on the wire.
  /// </summary>
  private double borderThickness_;

  // Field number for the "border_color" field.
  public const int BorderColorFieldNumber = 4;
  /// <summary>
  /// Null means the color is absent; WriteTo, CalculateSize and GetHashCode test this field rather
  /// than the property to decide whether to include it.
  /// </summary>
  private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor borderColor_;

  // Field number for the "fill_color" field.
  public const int FillColorFieldNumber = 5;
  private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor fillColor_;

  public static pb::MessageParser<Polygon> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // The index selects this message's position in the file descriptor's message list; the seven
    // classes here use 8 through 14 in order, and the index must match the message's place in that
    // list.
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[8]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public Polygon() {
  }

  /// <summary>
  /// Builds an independent copy: the point list and both colors are cloned rather than shared, so
  /// changing the copy leaves the source untouched.
  /// </summary>
  public Polygon(Polygon other) : this() {
    points_ = other.points_.Clone();
    borderThickness_ = other.borderThickness_;
    // A null color stays null in the copy; a present one is cloned so the two Polygons never share
    // one color object.
    BorderColor = other.borderColor_ != null ? other.BorderColor.Clone() : null;
    FillColor = other.fillColor_ != null ? other.FillColor.Clone() : null;
  }

  public Polygon Clone() {
    return new Polygon(this);
  }

  /// <summary>
  /// The property has no setter, so the list itself can only be emptied and refilled, never set to
  /// null.
  /// </summary>
  public pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint> Points {
    get { return points_; }
  }

  public double BorderThickness {
    get { return borderThickness_; }
    set {
      borderThickness_ = value;
    }
  }

  public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor BorderColor {
    get { return borderColor_; }
    set {
      borderColor_ = value;
    }
  }

  public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor FillColor {
    get { return fillColor_; }
    set {
      fillColor_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The as-cast yields null for a non-Polygon argument, and the typed overload then returns
    // false.
    return Equals(other as Polygon);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(Polygon other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares the two point lists in order, so the same points in a different order make the
    // polygons unequal.
    if(!points_.Equals(other.points_)) return false;
    // Thickness is compared exactly, so 1.0 and 1.0000001 count as different.
    if (BorderThickness != other.BorderThickness) return false;
    // object.Equals returns true when both colors are null and false when only one is null;
    // otherwise it defers to the color's own Equals.
    if (!object.Equals(BorderColor, other.BorderColor)) return false;
    if (!object.Equals(FillColor, other.FillColor)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts at 1 and XORs in each field that differs from its default. A default field adds
    // nothing, which keeps equal instances hashing alike; an empty polygon with no colors hashes
    // to 1 XOR the empty list's hash.
    int hash = 1;
    hash ^= points_.GetHashCode();
    if (BorderThickness != 0D) hash ^= BorderThickness.GetHashCode();
    if (borderColor_ != null) hash ^= BorderColor.GetHashCode();
    if (fillColor_ != null) hash ^= FillColor.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // Renders the message as JSON for logs and debugging; this output is not used by the wire
    // format.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Fields are written in ascending field-number order, and the point list comes first as field
    // 1.
    points_.WriteTo(output, _repeated_points_codec);
    // The comparison with 0D also treats -0.0 as zero, so a negative-zero thickness is not written
    // and reads back as plain 0.
    if (BorderThickness != 0D) {
      // 25 is (3 << 3) | 1, where wire type 1 marks a fixed 64-bit value, so the double follows as
      // exactly eight bytes.
      output.WriteRawTag(25);
      output.WriteDouble(BorderThickness);
    }
    if (borderColor_ != null) {
      // 34 is (4 << 3) | 2; WriteMessage writes the color's length and then its bytes.
      output.WriteRawTag(34);
      output.WriteMessage(BorderColor);
    }
    if (fillColor_ != null) {
      // 42 is (5 << 3) | 2, the length-delimited tag for field 5.
      output.WriteRawTag(42);
      output.WriteMessage(FillColor);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    // The list's size covers a tag byte, a length and a body for each element, and comes to 0 for
    // an empty list.
    size += points_.CalculateSize(_repeated_points_codec);
    if (BorderThickness != 0D) {
      // One tag byte plus eight fixed bytes, so a Polygon whose only set field is a thickness of
      // 2.5 serializes to 9 bytes.
      size += 1 + 8;
    }
    if (borderColor_ != null) {
      // ComputeMessageSize counts the length prefix and the body; the 1 is the single tag byte.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BorderColor);
    }
    if (fillColor_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillColor);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(Polygon other) {
    // Merging null leaves this instance unchanged.
    if (other == null) {
      return;
    }
    // Appends rather than replaces: merging a polygon with 3 points into one with 2 leaves 5
    // points.
    points_.Add(other.points_);
    // Only a non-zero thickness overwrites, so a merge can never reset the thickness back to 0.
    if (other.BorderThickness != 0D) {
      BorderThickness = other.BorderThickness;
    }
    if (other.borderColor_ != null) {
      // An empty color is created first and the other color is merged into it, so where this
      // instance already had a color, its fields stay wherever the other's are default.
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

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the enclosing message's length limit, which
    // ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        // Any tag not listed is skipped rather than rejected. This includes a known field number
        // sent with another wire type; for example, tag 24 (field 3 as a varint) does not match 25
        // and is discarded.
        default:
          input.SkipLastField();
          continue;
        case 10: {
          // Appends the entries read for this tag, so several tag-10 records in one input all end
          // up in the list.
          points_.AddEntriesFrom(input, _repeated_points_codec);
          continue;
        }
        case 25: {
          // A later occurrence of tag 25 overwrites an earlier one, so the last value read wins.
          BorderThickness = input.ReadDouble();
          continue;
        }
        case 34: {
          // An existing color is reused, so repeated tag-34 records merge into one object instead
          // of replacing it.
          if (borderColor_ == null) {
            borderColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
          }
          input.ReadMessage(borderColor_);
          continue;
        }
        case 42: {
          if (fillColor_ == null) {
            fillColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
          }
          input.ReadMessage(fillColor_);
          continue;
        }
      }
    }
  }

}

/// <summary>
/// Describes a block of text: its content, font size, wrap flag, optional color, horizontal and
/// vertical alignment, and an optional bounding rectangle. The seven fields follow the same write,
/// size, merge and equality rules as Polygon.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class TextBox : pb::IMessage<TextBox> {
  private static readonly pb::MessageParser<TextBox> _parser = new pb::MessageParser<TextBox>(() => new TextBox());
  /// <summary>
  /// Starts as the empty string and, because of the Text setter's check, never becomes null; this
  /// is why Text.Length can be read elsewhere without a null test.
  /// </summary>
  private string text_ = "";

  // Field number for the "text" field.
  public const int TextFieldNumber = 1;

  // Field number for the "font_size" field.
  public const int FontSizeFieldNumber = 2;
  /// <summary>
  /// An unsigned value written as a varint; the code puts no upper bound on it.
  /// </summary>
  private uint fontSize_;

  // Field number for the "should_wrap" field.
  public const int ShouldWrapFieldNumber = 3;
  private bool shouldWrap_;

  // Field number for the "text_color" field.
  public const int TextColorFieldNumber = 4;
  private global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor textColor_;

  // Field number for the "h_align" field.
  public const int HAlignFieldNumber = 5;
  /// <summary>
  /// LEFT is enum value 0, the protobuf default, so a left-aligned box writes nothing for this
  /// field.
  /// </summary>
  private global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType hAlign_ = global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType.LEFT;

  // Field number for the "v_align" field.
  public const int VAlignFieldNumber = 6;
  /// <summary>
  /// TOP is value 0 and, like LEFT, is never written.
  /// </summary>
  private global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType vAlign_ = global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType.TOP;

  // Field number for the "box" field.
  public const int BoxFieldNumber = 7;
  /// <summary>
  /// Null means the rectangle is absent; a present one is written as a length-delimited sub-message
  /// under field 7.
  /// </summary>
  private global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle box_;

  public static pb::MessageParser<TextBox> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[9]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public TextBox() {
  }

  /// <summary>
  /// Strings and enums are copied by assignment, which is enough because strings are immutable; the
  /// two sub-messages are cloned below.
  /// </summary>
  public TextBox(TextBox other) : this() {
    text_ = other.text_;
    fontSize_ = other.fontSize_;
    shouldWrap_ = other.shouldWrap_;
    TextColor = other.textColor_ != null ? other.TextColor.Clone() : null;
    hAlign_ = other.hAlign_;
    vAlign_ = other.vAlign_;
    // The rectangle is cloned when present, so the copy and the source never share one Rectangle
    // object.
    Box = other.box_ != null ? other.Box.Clone() : null;
  }

  public TextBox Clone() {
    return new TextBox(this);
  }

  public string Text {
    get { return text_; }
    set {
      // CheckNotNull throws on null, so Text can be set to "" but never to null.
      text_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>
  /// Any uint is accepted; 0 means unset and is not written.
  /// </summary>
  public uint FontSize {
    get { return fontSize_; }
    set {
      fontSize_ = value;
    }
  }

  public bool ShouldWrap {
    get { return shouldWrap_; }
    set {
      shouldWrap_ = value;
    }
  }

  public global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor TextColor {
    get { return textColor_; }
    set {
      textColor_ = value;
    }
  }

  public global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType HAlign {
    get { return hAlign_; }
    set {
      hAlign_ = value;
    }
  }

  public global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType VAlign {
    get { return vAlign_; }
    set {
      vAlign_ = value;
    }
  }

  public global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle Box {
    get { return box_; }
    set {
      box_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TextBox);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TextBox other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // String != compares the characters ordinally, so the comparison is case-sensitive.
    if (Text != other.Text) return false;
    if (FontSize != other.FontSize) return false;
    if (ShouldWrap != other.ShouldWrap) return false;
    if (!object.Equals(TextColor, other.TextColor)) return false;
    if (HAlign != other.HAlign) return false;
    if (VAlign != other.VAlign) return false;
    if (!object.Equals(Box, other.Box)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // Each field is hashed only when it is non-default, following the same tests that WriteTo uses
    // to decide what to write.
    if (Text.Length != 0) hash ^= Text.GetHashCode();
    if (FontSize != 0) hash ^= FontSize.GetHashCode();
    if (ShouldWrap != false) hash ^= ShouldWrap.GetHashCode();
    if (textColor_ != null) hash ^= TextColor.GetHashCode();
    // Alignments equal to their 0 members (LEFT, TOP) add nothing to the hash.
    if (HAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType.LEFT) hash ^= HAlign.GetHashCode();
    if (VAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType.TOP) hash ^= VAlign.GetHashCode();
    if (box_ != null) hash ^= Box.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Writes the fields in field-number order, from 1 to 7, skipping each one that holds its
    // default.
    if (Text.Length != 0) {
      // 10 is (1 << 3) | 2: a length-delimited UTF-8 string.
      output.WriteRawTag(10);
      output.WriteString(Text);
    }
    if (FontSize != 0) {
      // 16 is (2 << 3) | 0, where wire type 0 marks a varint.
      output.WriteRawTag(16);
      output.WriteUInt32(FontSize);
    }
    if (ShouldWrap != false) {
      // 24 is (3 << 3) | 0; only true is ever written, taking one byte.
      output.WriteRawTag(24);
      output.WriteBool(ShouldWrap);
    }
    if (textColor_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(TextColor);
    }
    if (HAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType.LEFT) {
      // 40 is (5 << 3) | 0; the enum goes out as its integer value in varint form.
      output.WriteRawTag(40);
      output.WriteEnum((int) HAlign);
    }
    if (VAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType.TOP) {
      // 48 is (6 << 3) | 0.
      output.WriteRawTag(48);
      output.WriteEnum((int) VAlign);
    }
    if (box_ != null) {
      // 58 is (7 << 3) | 2, a length-delimited sub-message.
      output.WriteRawTag(58);
      output.WriteMessage(Box);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (Text.Length != 0) {
      // ComputeStringSize counts the length prefix and the UTF-8 bytes, so the text "Hi" costs 1 +
      // 1 + 2 = 4 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Text);
    }
    if (FontSize != 0) {
      // Varint sizes grow with the value: a font size of 12 costs 1 + 1 = 2 bytes, and 300 costs 1
      // + 2 = 3.
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(FontSize);
    }
    if (ShouldWrap != false) {
      // One tag byte plus one byte for true.
      size += 1 + 1;
    }
    if (textColor_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TextColor);
    }
    if (HAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType.LEFT) {
      // Only non-zero alignments reach this point; each of the named values 1 and 2 takes one
      // varint byte.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) HAlign);
    }
    if (VAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType.TOP) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) VAlign);
    }
    if (box_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Box);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TextBox other) {
    if (other == null) {
      return;
    }
    // Empty text does not overwrite, so merging cannot clear a text that is already set.
    if (other.Text.Length != 0) {
      Text = other.Text;
    }
    if (other.FontSize != 0) {
      FontSize = other.FontSize;
    }
    if (other.ShouldWrap != false) {
      ShouldWrap = other.ShouldWrap;
    }
    if (other.textColor_ != null) {
      if (textColor_ == null) {
        textColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
      }
      TextColor.MergeFrom(other.TextColor);
    }
    // The other's alignment replaces this one only when it is not LEFT, so merging a left-aligned
    // box into a RIGHT one keeps RIGHT.
    if (other.HAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType.LEFT) {
      HAlign = other.HAlign;
    }
    if (other.VAlign != global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType.TOP) {
      VAlign = other.VAlign;
    }
    // The rectangle is merged field by field into this box's existing rectangle, or into a new
    // empty one when this box has none.
    if (other.box_ != null) {
      if (box_ == null) {
        box_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle();
      }
      Box.MergeFrom(other.Box);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          continue;
        case 10: {
          Text = input.ReadString();
          continue;
        }
        case 16: {
          FontSize = input.ReadUInt32();
          continue;
        }
        case 24: {
          ShouldWrap = input.ReadBool();
          continue;
        }
        case 34: {
          if (textColor_ == null) {
            textColor_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor();
          }
          input.ReadMessage(textColor_);
          continue;
        }
        case 40: {
          // The cast accepts any integer, so a value outside 0 to 2 is kept as an unnamed enum
          // value and, being non-zero, is written back unchanged.
          hAlign_ = (global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType) input.ReadEnum();
          continue;
        }
        case 48: {
          vAlign_ = (global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType) input.ReadEnum();
          continue;
        }
        case 58: {
          if (box_ == null) {
            box_ = new global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle();
          }
          input.ReadMessage(box_);
          continue;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the TextBox message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Types {
    /// <summary>
    /// The member numbered 0 (LEFT here, TOP below) is the value that every default check in
    /// TextBox compares against.
    /// </summary>
    public enum HorizontalAlignmentType {
      LEFT = 0,
      RIGHT = 1,
      H_CENTER = 2,
    }

    public enum VerticalAlignmentType {
      TOP = 0,
      BOTTOM = 1,
      V_CENTER = 2,
    }

  }
  #endregion

}

/// <summary>
/// Wraps a single repeated list of DataSource messages under field 1.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class DataSources : pb::IMessage<DataSources> {
  private static readonly pb::MessageParser<DataSources> _parser = new pb::MessageParser<DataSources>(() => new DataSources());
  /// <summary>
  /// Tag 10 is field 1 with wire type 2; each DataSource is written as its own length-delimited
  /// record.
  /// </summary>
  private static readonly pb::FieldCodec<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> _repeated_dataSources_codec
      = pb::FieldCodec.ForMessage(10, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource.Parser);
  /// <summary>
  /// The readonly list is replaced only by the copy constructor; callers change its contents
  /// through DataSources_.
  /// </summary>
  private readonly pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> dataSources_ = new pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource>();

  /// <summary>Field number for the "DataSources" field.</summary>
  public const int DataSources_FieldNumber = 1;

  public static pb::MessageParser<DataSources> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[10]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public DataSources() {
  }

  /// <summary>
  /// The copy gets a cloned list, so adding to or removing from one list leaves the other
  /// unchanged.
  /// </summary>
  public DataSources(DataSources other) : this() {
    dataSources_ = other.dataSources_.Clone();
  }

  public DataSources Clone() {
    return new DataSources(this);
  }

  /// <summary>
  /// C# does not allow a member to carry the name of its enclosing type, so the list is exposed as
  /// DataSources_.
  /// </summary>
  public pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource> DataSources_ {
    get { return dataSources_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as DataSources);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DataSources other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Equal only when both lists hold equal entries in the same order.
    if(!dataSources_.Equals(other.dataSources_)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // An empty list still contributes its own hash, which is XORed into the starting value of 1.
    hash ^= dataSources_.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // An empty list writes nothing.
    dataSources_.WriteTo(output, _repeated_dataSources_codec);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    size += dataSources_.CalculateSize(_repeated_dataSources_codec);
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DataSources other) {
    if (other == null) {
      return;
    }
    // Appends the other's entries after this instance's entries.
    dataSources_.Add(other.dataSources_);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          continue;
        case 10: {
          // Every tag-10 record read is appended to the list.
          dataSources_.AddEntriesFrom(input, _repeated_dataSources_codec);
          continue;
        }
      }
    }
  }

}

/// <summary>
/// Pairs two strings, unique_identifier as field 1 and number as field 2. An empty string counts as
/// unset in writing, hashing and merging.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class DataSource : pb::IMessage<DataSource> {
  private static readonly pb::MessageParser<DataSource> _parser = new pb::MessageParser<DataSource>(() => new DataSource());
  /// <summary>
  /// Starts empty, and the setter keeps it from becoming null.
  /// </summary>
  private string uniqueIdentifier_ = "";
  private string number_ = "";

  /// <summary>Field number for the "unique_identifier" field.</summary>
  public const int UniqueIdentifierFieldNumber = 1;

  /// <summary>Field number for the "number" field.</summary>
  public const int NumberFieldNumber = 2;

  public static pb::MessageParser<DataSource> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[11]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public DataSource() {
  }

  /// <summary>
  /// Both fields are strings, so assigning the references gives an independent copy.
  /// </summary>
  public DataSource(DataSource other) : this() {
    uniqueIdentifier_ = other.uniqueIdentifier_;
    number_ = other.number_;
  }

  public DataSource Clone() {
    return new DataSource(this);
  }

  public string UniqueIdentifier {
    get { return uniqueIdentifier_; }
    set {
      // CheckNotNull rejects null; the empty string is allowed and means unset.
      uniqueIdentifier_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public string Number {
    get { return number_; }
    set {
      number_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as DataSource);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DataSource other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Both strings are compared ordinally, so identifiers that differ only in case are unequal.
    if (UniqueIdentifier != other.UniqueIdentifier) return false;
    if (Number != other.Number) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // With both strings empty the hash stays at 1.
    if (UniqueIdentifier.Length != 0) hash ^= UniqueIdentifier.GetHashCode();
    if (Number.Length != 0) hash ^= Number.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    if (UniqueIdentifier.Length != 0) {
      output.WriteRawTag(10);
      // Tag 10 carries the identifier as field 1; tag 18, which is (2 << 3) | 2, carries the
      // number below.
      output.WriteString(UniqueIdentifier);
    }
    if (Number.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(Number);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (UniqueIdentifier.Length != 0) {
      // For example, an identifier of "ds-1" adds 1 + 1 + 4 = 6 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UniqueIdentifier);
    }
    if (Number.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Number);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DataSource other) {
    if (other == null) {
      return;
    }
    // Only non-empty strings overwrite, so a merge cannot blank out either field.
    if (other.UniqueIdentifier.Length != 0) {
      UniqueIdentifier = other.UniqueIdentifier;
    }
    if (other.Number.Length != 0) {
      Number = other.Number;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          continue;
        case 10: {
          // A later tag-10 record replaces an earlier one.
          UniqueIdentifier = input.ReadString();
          continue;
        }
        case 18: {
          Number = input.ReadString();
          continue;
        }
      }
    }
  }

}

/// <summary>
/// Wraps a repeated list of DataSourceId messages under field 1, following the same pattern as
/// DataSources.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class DataSourceIds : pb::IMessage<DataSourceIds> {
  private static readonly pb::MessageParser<DataSourceIds> _parser = new pb::MessageParser<DataSourceIds>(() => new DataSourceIds());
  /// <summary>
  /// Tag 10 is field 1 with wire type 2, one length-delimited record for each id.
  /// </summary>
  private static readonly pb::FieldCodec<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId> _repeated_ids_codec
      = pb::FieldCodec.ForMessage(10, global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId.Parser);
  /// <summary>
  /// The readonly list is replaced only by the copy constructor; Ids exposes the live list.
  /// </summary>
  private readonly pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId> ids_ = new pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId>();

  /// <summary>Field number for the "ids" field.</summary>
  public const int IdsFieldNumber = 1;

  public static pb::MessageParser<DataSourceIds> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[12]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public DataSourceIds() {
  }

  public DataSourceIds(DataSourceIds other) : this() {
    // Clones the list so the copy's ids can change independently of the source.
    ids_ = other.ids_.Clone();
  }

  public DataSourceIds Clone() {
    return new DataSourceIds(this);
  }

  public pbc::RepeatedField<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId> Ids {
    get { return ids_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as DataSourceIds);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DataSourceIds other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Equality is order-sensitive, so the same ids in a different order make the messages unequal.
    if(!ids_.Equals(other.ids_)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= ids_.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    ids_.WriteTo(output, _repeated_ids_codec);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    size += ids_.CalculateSize(_repeated_ids_codec);
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DataSourceIds other) {
    if (other == null) {
      return;
    }
    // Merging appends; ids already present are not removed and duplicates are not filtered out.
    ids_.Add(other.ids_);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          continue;
        case 10: {
          // Appends the ids read for each tag-10 record.
          ids_.AddEntriesFrom(input, _repeated_ids_codec);
          continue;
        }
      }
    }
  }

}

/// <summary>
/// Carries a single string id as field 1.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class DataSourceId : pb::IMessage<DataSourceId> {
  private static readonly pb::MessageParser<DataSourceId> _parser = new pb::MessageParser<DataSourceId>(() => new DataSourceId());
  /// <summary>
  /// Starts as the empty string, which is never written to the wire.
  /// </summary>
  private string id_ = "";

  /// <summary>Field number for the "id" field.</summary>
  public const int IdFieldNumber = 1;

  public static pb::MessageParser<DataSourceId> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[13]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public DataSourceId() {
  }

  public DataSourceId(DataSourceId other) : this() {
    id_ = other.id_;
  }

  public DataSourceId Clone() {
    return new DataSourceId(this);
  }

  public string Id {
    get { return id_; }
    set {
      // Null is rejected, so Id is always a string and Id.Length is always readable.
      id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as DataSourceId);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DataSourceId other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Id != other.Id) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // An empty id leaves the hash at 1.
    if (Id.Length != 0) hash ^= Id.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Id.Length != 0) {
      output.WriteRawTag(10);
      // Only a non-empty id is written, under tag 10 as a length-delimited UTF-8 string.
      output.WriteString(Id);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (Id.Length != 0) {
      // For example, the id "abc" takes 1 tag byte + 1 length byte + 3 bytes, 5 in all.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DataSourceId other) {
    if (other == null) {
      return;
    }
    if (other.Id.Length != 0) {
      // An empty id in the other instance leaves this id unchanged.
      Id = other.Id;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          continue;
        case 10: {
          // When tag 10 appears more than once, the last id read wins.
          Id = input.ReadString();
          continue;
        }
      }
    }
  }

}

/// <summary>
/// Carries a single string number as field 1; the value is a string and is never parsed as a
/// numeric type.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class DataSourceNumber : pb::IMessage<DataSourceNumber> {
  private static readonly pb::MessageParser<DataSourceNumber> _parser = new pb::MessageParser<DataSourceNumber>(() => new DataSourceNumber());
  /// <summary>
  /// Starts empty; the empty string counts as unset.
  /// </summary>
  private string number_ = "";

  /// <summary>Field number for the "number" field.</summary>
  public const int NumberFieldNumber = 1;

  public static pb::MessageParser<DataSourceNumber> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[14]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public DataSourceNumber() {
  }

  public DataSourceNumber(DataSourceNumber other) : this() {
    number_ = other.number_;
  }

  public DataSourceNumber Clone() {
    return new DataSourceNumber(this);
  }

  public string Number {
    get { return number_; }
    set {
      // CheckNotNull throws on null, so only a string, possibly empty, can be stored.
      number_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as DataSourceNumber);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(DataSourceNumber other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // An ordinal string comparison, so "1" and "01" are different numbers here.
    if (Number != other.Number) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // An empty number leaves the hash at 1.
    if (Number.Length != 0) hash ^= Number.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Number.Length != 0) {
      output.WriteRawTag(10);
      // Writes tag 10 and then the length-prefixed UTF-8 text.
      output.WriteString(Number);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (Number.Length != 0) {
      // The size counts the tag byte, the length varint and the UTF-8 byte count, so "42" costs 4
      // bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Number);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(DataSourceNumber other) {
    if (other == null) {
      return;
    }
    if (other.Number.Length != 0) {
      // Only a non-empty number replaces this one.
      Number = other.Number;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          continue;
        case 10: {
          // A repeated tag 10 overwrites, so the last number read is kept.
          Number = input.ReadString();
          continue;
        }
      }
    }
  }

}

#endregion Messages
}

#endregion Designer generated code
