#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dranetia.Phoenix.PluginHost.IPC.Services {

  /// <summary>Holder for reflection information generated from Messages.proto</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static partial class MessagesReflection {

    #region Descriptor
    private static pbr::FileDescriptor descriptor;

    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    static MessagesReflection() {
      // The embedded descriptor must stay in step with the field numbers, tags and message order
      // used below; MessageTypes indices and raw tag values are hard-coded against it, so editing
      // one without the other breaks decoding.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cg5NZXNzYWdlcy5wcm90bxIlUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQ",
            "Qy5TZXJ2aWNlcyIWCgZTd2l0Y2gSDAoEaXNPbhgBIAEoCCIYCgZXaW5kb3cS",
            "DgoGaGFuZGxlGAEgASgDIiwKBUVycm9yEg8KB21lc3NhZ2UYASABKAkSEgoK",
            "c3RhY2tUcmFjZRgCIAEoCSInCg9Ob3JtYWxpemVkUG9pbnQSCQoBeBgBIAEo",
            "ARIJCgF5GAIgASgBIjcKCUFyZ2JDb2xvchIJCgFBGAEgASgNEgkKAVIYAiAB",
            "KA0SCQoBRxgDIAEoDRIJCgFCGAQgASgNIuYBCgRMaW5lEkUKBXN0YXJ0GAEg",
            "ASgLMjYuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5O",
            "b3JtYWxpemVkUG9pbnQSQwoDZW5kGAIgASgLMjYuUGVsY28uUGhvZW5peC5Q",
            "bHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5Ob3JtYWxpemVkUG9pbnQSEQoJdGhp",
            "Y2tuZXNzGAMgASgBEj8KBWNvbG9yGAQgASgLMjAuUGVsY28uUGhvZW5peC5Q",
            "bHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5BcmdiQ29sb3IiyAIKCVJlY3Rhbmds",
            "ZRJJCgl1cHBlckxlZnQYASABKAsyNi5QZWxjby5QaG9lbml4LlBsdWdpbkhv",
            "c3QuSVBDLlNlcnZpY2VzLk5vcm1hbGl6ZWRQb2ludBJLCgtib3R0b21SaWdo",
            "dBgCIAEoCzI2LlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vydmlj",
            "ZXMuTm9ybWFsaXplZFBvaW50EhcKD2JvcmRlclRoaWNrbmVzcxgDIAEoARJF",
            "Cgtib3JkZXJDb2xvchgEIAEoCzIwLlBlbGNvLlBob2VuaXguUGx1Z2luSG9z",
            "dC5JUEMuU2VydmljZXMuQXJnYkNvbG9yEkMKCWZpbGxDb2xvchgFIAEoCzIw",
            "LlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuQXJnYkNv",
            "bG9yIsYCCgdFbGxpcHNlEkkKCXVwcGVyTGVmdBgBIAEoCzI2LlBlbGNvLlBo",
            "b2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuTm9ybWFsaXplZFBvaW50",
            "EksKC2JvdHRvbVJpZ2h0GAIgASgLMjYuUGVsY28uUGhvZW5peC5QbHVnaW5I",
            "b3N0LklQQy5TZXJ2aWNlcy5Ob3JtYWxpemVkUG9pbnQSFwoPYm9yZGVyVGhp",
            "Y2tuZXNzGAMgASgBEkUKC2JvcmRlckNvbG9yGAQgASgLMjAuUGVsY28uUGhv",
            "ZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5BcmdiQ29sb3ISQwoJZmls",
            "bENvbG9yGAUgASgLMjAuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5T",
            "ZXJ2aWNlcy5BcmdiQ29sb3Ii9gEKB1BvbHlnb24SRgoGcG9pbnRzGAEgAygL",
            "MjYuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5Ob3Jt",
            "YWxpemVkUG9pbnQSFwoPYm9yZGVyVGhpY2tuZXNzGAMgASgBEkUKC2JvcmRl",
            "ckNvbG9yGAQgASgLMjAuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5T",
            "ZXJ2aWNlcy5BcmdiQ29sb3ISQwoJZmlsbENvbG9yGAUgASgLMjAuUGVsY28u",
            "UGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5BcmdiQ29sb3Ii6QMK",
            "B1RleHRCb3gSDAoEdGV4dBgBIAEoCRIQCghmb250U2l6ZRgCIAEoDRISCgpz",
            "aG91bGRXcmFwGAMgASgIEkMKCXRleHRDb2xvchgEIAEoCzIwLlBlbGNvLlBo",
            "b2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuQXJnYkNvbG9yElYKBmhB",
            "bGlnbhgFIAEoDjJGLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2Vy",
            "dmljZXMuVGV4dEJveC5Ib3Jpem9udGFsQWxpZ25tZW50VHlwZRJUCgZ2QWxp",
            "Z24YBiABKA4yRC5QZWxjby5QaG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZp",
            "Y2VzLlRleHRCb3guVmVydGljYWxBbGlnbm1lbnRUeXBlEj0KA2JveBgHIAEo",
            "CzIwLlBlbGNvLlBob2VuaXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUmVj",
            "dGFuZ2xlIjwKF0hvcml6b250YWxBbGlnbm1lbnRUeXBlEggKBExFRlQQABIJ",
            "CgVSSUdIVBABEgwKCEhfQ0VOVEVSEAIiOgoVVmVydGljYWxBbGlnbm1lbnRU",
            "eXBlEgcKA1RPUBAAEgoKBkJPVFRPTRABEgwKCFZfQ0VOVEVSEAIiVQoLRGF0",
            "YVNvdXJjZXMSRgoLZGF0YVNvdXJjZXMYASADKAsyMS5QZWxjby5QaG9lbml4",
            "LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLkRhdGFTb3VyY2UiNgoKRGF0YVNv",
            "dXJjZRIYChB1bmlxdWVJZGVudGlmaWVyGAEgASgJEg4KBm51bWJlchgCIAEo",
            "CSJRCg1EYXRhU291cmNlSWRzEkAKA2lkcxgBIAMoCzIzLlBlbGNvLlBob2Vu",
            "aXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuRGF0YVNvdXJjZUlkIhoKDERh",
            "dGFTb3VyY2VJZBIKCgJpZBgBIAEoCSIiChBEYXRhU291cmNlTnVtYmVyEg4K",
            "Bm51bWJlchgBIAEoCSIbCgtDcmVkZW50aWFscxIMCgRibG9iGAEgASgJIjsK",
            "DUpveXN0aWNrSW5wdXQSCQoBeBgBIAEoERIJCgF5GAIgASgREgkKAXoYAyAB",
            "KBESCQoBdRgEIAEoESKWAQoOSm95c3RpY2tMaW1pdHMSQQoDbWluGAEgASgL",
            "MjQuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQQy5TZXJ2aWNlcy5Kb3lz",
            "dGlja0lucHV0EkEKA21heBgCIAEoCzI0LlBlbGNvLlBob2VuaXguUGx1Z2lu",
            "SG9zdC5JUEMuU2VydmljZXMuSm95c3RpY2tJbnB1dCJACg1QbGF5YmFja1N0",
            "YXRlEg4KBmFuY2hvchgBIAEoAxIQCghpbml0aWF0ZRgCIAEoAxINCgVzcGVl",
            "ZBgDIAEoASIbCglTZWVrU3RhdGUSDgoGYW5jaG9yGAEgASgDIrkBCg9EYXRh",
            "U291cmNlU3RhdGUSRQoKZGF0YVNvdXJjZRgBIAEoCzIxLlBlbGNvLlBob2Vu",
            "aXguUGx1Z2luSG9zdC5JUEMuU2VydmljZXMuRGF0YVNvdXJjZRJLCg1wbGF5",
            "YmFja1N0YXRlGAIgASgLMjQuUGVsY28uUGhvZW5peC5QbHVnaW5Ib3N0LklQ",
            "Qy5TZXJ2aWNlcy5QbGF5YmFja1N0YXRlEhIKCmlzT25TY3JlZW4YAyABKAgi",
            "TgoXVmlkZW9WaWV3RGlnaXRhbFB0ekluZm8SCQoBeBgBIAEoARIJCgF5GAIg",
            "ASgBEg0KBXdpZHRoGAMgASgBEg4KBmhlaWdodBgEIAEoASJYCg9WaWRlb1Zp",
            "ZXdXaW5kb3cSCQoBeBgBIAEoARIJCgF5GAIgASgBEg0KBXdpZHRoGAMgASgB",
            "Eg4KBmhlaWdodBgEIAEoARIQCghyb3RhdGlvbhgFIAEoASIxChpWaWRlb1Zp",
            "ZXdTdHJlYW1Bc3BlY3RSYXRpbxITCgthc3BlY3RSYXRpbxgBIAEoASJgChJH",
            "cnBjTGF1bmNoQ29udGVudHMSSgoIY29udGVudHMYASADKAsyOC5QZWxjby5Q",
            "aG9lbml4LlBsdWdpbkhvc3QuSVBDLlNlcnZpY2VzLkdycGNMYXVuY2hDb250",
            "ZW50IiQKEUdycGNMYXVuY2hDb250ZW50Eg8KB2NvbnRlbnQYASABKAkiHAoL",
            "UGx1Z2luU3RhdGUSDQoFc3RhdGUYASABKAkizwIKEVBsdWdpblN0YXJ0VXBJ",
            "bmZvEhgKEGZ1bGxBc3NlbWJseVBhdGgYASABKAkSFAoMYXNzZW1ibHlOYW1l",
            "GAIgASgJElsKDGFyY2hpdGVjdHVyZRgDIAEoDjJFLlBlbGNvLlBob2VuaXgu",
            "UGx1Z2luSG9zdC5JUEMuU2VydmljZXMuUGx1Z2luU3RhcnRVcEluZm8uQXJj",
            "aGl0ZWN0dXJlEhEKCW1haW5DbGFzcxgEIAEoCRIMCgRuYW1lGAUgASgJEhIK",
            "CnBhcmFtZXRlcnMYBiABKAkSDwoHdmVyc2lvbhgHIAEoCRITCgtkZXNjcmlw",
            "dGlvbhgIIAEoCRIQCghwbHVnaW5JRBgJIAEoCRILCgNrZXkYCiABKAkSEQoJ",
            "SXNPdmVybGF5GAsgASgIIiAKDEFyY2hpdGVjdHVyZRIHCgNYODYQABIHCgNY",
            "NjQQASIGCgROb25lIkoKClN5c3RlbUluZm8SDwoHYmFzZVVyaRgBIAEoCRIR",
            "CglhdXRoVG9rZW4YAiABKAkSCgoCaWQYAyABKAkSDAoEbmFtZRgEIAEoCWIG",
            "cHJvdG8z"));
      // The order of GeneratedCodeInfo entries must match the message order in the descriptor,
      // because each class looks itself up by position in MessageTypes.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch), global::Dranetia.Phoenix.PluginHost.IPC.Services.Switch.Parser, new[]{ "IsOn" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Window), global::Dranetia.Phoenix.PluginHost.IPC.Services.Window.Parser, new[]{ "Handle" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Error), global::Dranetia.Phoenix.PluginHost.IPC.Services.Error.Parser, new[]{ "Message", "StackTrace" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint), global::Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint.Parser, new[]{ "X", "Y" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor), global::Dranetia.Phoenix.PluginHost.IPC.Services.ArgbColor.Parser, new[]{ "A", "R", "G", "B" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Line), global::Dranetia.Phoenix.PluginHost.IPC.Services.Line.Parser, new[]{ "Start", "End", "Thickness", "Color" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle), global::Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle.Parser, new[]{ "UpperLeft", "BottomRight", "BorderThickness", "BorderColor", "FillColor" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Ellipse), global::Dranetia.Phoenix.PluginHost.IPC.Services.Ellipse.Parser, new[]{ "UpperLeft", "BottomRight", "BorderThickness", "BorderColor", "FillColor" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Polygon), global::Dranetia.Phoenix.PluginHost.IPC.Services.Polygon.Parser, new[]{ "Points", "BorderThickness", "BorderColor", "FillColor" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox), global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Parser, new[]{ "Text", "FontSize", "ShouldWrap", "TextColor", "HAlign", "VAlign", "Box" }, null, new[]{ typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.HorizontalAlignmentType), typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.TextBox.Types.VerticalAlignmentType) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSources), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSources.Parser, new[]{ "DataSources_" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSource.Parser, new[]{ "UniqueIdentifier", "Number" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceIds), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceIds.Parser, new[]{ "Ids" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceId.Parser, new[]{ "Id" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber.Parser, new[]{ "Number" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.Credentials), global::Dranetia.Phoenix.PluginHost.IPC.Services.Credentials.Parser, new[]{ "Blob" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput), global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickInput.Parser, new[]{ "X", "Y", "Z", "U" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickLimits), global::Dranetia.Phoenix.PluginHost.IPC.Services.JoystickLimits.Parser, new[]{ "Min", "Max" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlaybackState), global::Dranetia.Phoenix.PluginHost.IPC.Services.PlaybackState.Parser, new[]{ "Anchor", "Initiate", "Speed" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekState), global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekState.Parser, new[]{ "Anchor" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceState.Parser, new[]{ "DataSource", "PlaybackState", "IsOnScreen" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewDigitalPtzInfo.Parser, new[]{ "X", "Y", "Width", "Height" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewWindow.Parser, new[]{ "X", "Y", "Width", "Height", "Rotation" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewStreamAspectRatio.Parser, new[]{ "AspectRatio" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContents), global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContents.Parser, new[]{ "Contents" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContent), global::Dranetia.Phoenix.PluginHost.IPC.Services.GrpcLaunchContent.Parser, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState), global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginState.Parser, new[]{ "State" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo), global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo.Parser, new[]{ "FullAssemblyPath", "AssemblyName", "Architecture", "MainClass", "Name", "Parameters", "Version", "Description", "PluginID", "Key", "IsOverlay" }, null, new[]{ typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.PluginStartUpInfo.Types.Architecture) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.None), global::Dranetia.Phoenix.PluginHost.IPC.Services.None.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo), global::Dranetia.Phoenix.PluginHost.IPC.Services.SystemInfo.Parser, new[]{ "BaseUri", "AuthToken", "Id", "Name" }, null, null, null)
          }));
    }
    #endregion
  }

  #region Messages
  /// <summary>
  ///Represents a boolean value
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class Switch : pb::IMessage<Switch> {
    private bool isOn_;
    /// <summary>Field number for the "isOn" field.</summary>
    public const int IsOnFieldNumber = 1;

    /// <summary>
    /// Gets the parser.
    /// </summary>
    public static pb::MessageParser<Switch> Parser { get { return _parser; } }

    /// <summary>
    /// Gets the descriptor.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 ties Switch to the first message in the descriptor; reordering messages in the
      // schema requires updating every such index.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Switch"/> class.
    /// </summary>
    public Switch() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Switch"/> class from the given Switch.
    /// </summary>
    /// <param name="other"></param>
    public Switch(Switch other) : this() {
      isOn_ = other.isOn_;
    }

    /// <summary>
    /// Makes a deep copy of this Switch
    /// </summary>
    /// <returns></returns>
    public Switch Clone() {
      return new Switch(this);
    }

    public bool IsOn {
      get { return isOn_; }
      set {
        isOn_ = value;
      }
    }

    /// <summary>
    /// Determines whether the specified Switch is equal to this instance.
    /// </summary>
    /// <param name="other">The Switch to compare with this instance.</param>
    /// <returns></returns>
    public override bool Equals(object other) {
      return Equals(other as Switch);
    }

    /// <summary>
    /// Determines whether the specified Switch is equal to this instance.
    /// </summary>
    /// <param name="other">The Switch to compare with this instance.</param>
    /// <returns></returns>
    public bool Equals(Switch other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (IsOn != other.IsOn) return false;
      return true;
    }

    /// <summary>
    /// Gets the hashcode.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode() {
      int hash = 1;
      // A false value leaves the hash at 1, matching the rule that default values are not
      // serialized, so an empty Switch and one set to false hash the same.
      if (IsOn != false) hash ^= IsOn.GetHashCode();
      return hash;
    }

    /// <summary>
    /// converts the message to a string
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the data to the given coded output stream
    /// </summary>
    /// <param name="output"></param>
    public void WriteTo(pb::CodedOutputStream output) {
      // Proto3 omits default values, so false is never written and a reader sees it as absent
      // rather than explicitly off.
      if (IsOn != false) {
        // Tag 8 is field number 1 shifted left by 3 with wire type 0 (varint): (1 << 3) | 0 = 8.
        output.WriteRawTag(8);
        output.WriteBool(IsOn);
      }
    }

    /// <summary>
    /// Calculates the size of this instance
    /// </summary>
    /// <returns></returns>
    public int CalculateSize() {
      int size = 0;
      if (IsOn != false) {
        // One byte for the tag and one for the bool varint, since true always encodes as a single
        // byte.
        size += 1 + 1;
      }
      return size;
    }

    /// <summary>
    /// Merges the given Switch into this instance
    /// </summary>
    /// <param name="other">The Switch to merge with this instance.</param>
    public void MergeFrom(Switch other) {
      if (other == null) {
        return;
      }
      // Merging cannot turn a Switch off: a false source is treated as unset and leaves the
      // current value unchanged.
      if (other.IsOn != false) {
        IsOn = other.IsOn;
      }
    }

    /// <summary>
    /// Merges the data in the given coded input stream with this instance.
    /// </summary>
    /// <param name="input"></param>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the stream or of the length-limited sub-message, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown fields are skipped rather than rejected, so a newer sender can add fields
            // without breaking this reader.
            input.SkipLastField();
            break;
          case 8: {
            // A repeated field 1 in the stream overwrites the earlier value, so the last
            // occurrence wins.
            IsOn = input.ReadBool();
            break;
          }
        }
      }
    }

    /// <summary>
    /// The parser creates a fresh instance per parse, so each parse starts from proto3 defaults
    /// before fields are merged in.
    /// </summary>
    private static readonly pb::MessageParser<Switch> _parser = new pb::MessageParser<Switch>(() => new Switch());
  }

  /// <summary>
  ///           Represents a a window handle
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class Window : pb::IMessage<Window> {
    private long handle_;
    /// <summary>Field number for the "handle" field.</summary>
    public const int HandleFieldNumber = 1;

    /// <summary>
    /// Gets the parser.
    /// </summary>
    public static pb::MessageParser<Window> Parser { get { return _parser; } }

    /// <summary>
    /// Gets the descriptor.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 ties Window to the second message in the descriptor.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Window"/> class.
    /// </summary>
    public Window() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Window"/> class from the given Window.
    /// </summary>
    /// <param name="other"></param>
    public Window(Window other) : this() {
      handle_ = other.handle_;
    }

    /// <summary>
    /// Makes a deep copy of this Window
    /// </summary>
    /// <returns></returns>
    public Window Clone() {
      return new Window(this);
    }

    public long Handle {
      get { return handle_; }
      set {
        handle_ = value;
      }
    }

    /// <summary>
    /// Determines whether the specified Window is equal to this instance.
    /// </summary>
    /// <param name="other">The Window to compare with this instance.</param>
    /// <returns></returns>
    public override bool Equals(object other) {
      return Equals(other as Window);
    }

    /// <summary>
    /// Determines whether the specified Window is equal to this instance.
    /// </summary>
    /// <param name="other">The Window to compare with this instance.</param>
    /// <returns></returns>
    public bool Equals(Window other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Handle != other.Handle) return false;
      return true;
    }

    /// <summary>
    /// Gets the hashcode.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode() {
      int hash = 1;
      // A zero handle is the proto3 default and contributes nothing to the hash, keeping it
      // consistent with equality and serialization.
      if (Handle != 0L) hash ^= Handle.GetHashCode();
      return hash;
    }

    /// <summary>
    /// converts the message to a string
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the data to the given coded output stream
    /// </summary>
    /// <param name="output"></param>
    public void WriteTo(pb::CodedOutputStream output) {
      // A zero handle is never written, so a receiver cannot tell zero from absent.
      if (Handle != 0L) {
        output.WriteRawTag(8);
        // Int64 uses plain varint encoding, so a negative handle always takes 10 bytes on the
        // wire.
        output.WriteInt64(Handle);
      }
    }

    /// <summary>
    /// Calculates the size of this instance
    /// </summary>
    /// <returns></returns>
    public int CalculateSize() {
      int size = 0;
      if (Handle != 0L) {
        // Tag 8 fits in one byte; the varint length depends on the value, for example 1 byte for
        // 100 and 2 bytes for 300.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Handle);
      }
      return size;
    }

    /// <summary>
    /// Merges the given Window into this instance
    /// </summary>
    /// <param name="other">The Window to merge with this instance.</param>
    public void MergeFrom(Window other) {
      if (other == null) {
        return;
      }
      // A zero handle in the source is treated as unset, so merging never clears an existing
      // handle.
      if (other.Handle != 0L) {
        Handle = other.Handle;
      }
    }

    /// <summary>
    /// Merges the data in the given coded input stream with this instance.
    /// </summary>
    /// <param name="input"></param>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            // The last occurrence of field 1 in the stream wins.
            Handle = input.ReadInt64();
            break;
          }
        }
      }
    }

    private static readonly pb::MessageParser<Window> _parser = new pb::MessageParser<Window>(() => new Window());
  }

  /// <summary>
  ///        Represents an error 
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class Error : pb::IMessage<Error> {
    /// <summary>
    /// Strings start as empty rather than null so Length checks elsewhere never need a null test.
    /// </summary>
    private string message_ = "";
    /// <summary>Field number for the "message" field.</summary>
    public const int MessageFieldNumber = 1;

    private string stackTrace_ = "";
    /// <summary>Field number for the "stackTrace" field.</summary>
    public const int StackTraceFieldNumber = 2;

    /// <summary>
    /// Gets the parser.
    /// </summary>
    public static pb::MessageParser<Error> Parser { get { return _parser; } }

    /// <summary>
    /// Gets the descriptor.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 ties Error to the third message in the descriptor.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.MessagesReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Error"/> class.
    /// </summary>
    public Error() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Error"/> class from the given Error.
    /// </summary>
    /// <param name="other"></param>
    public Error(Error other) : this() {
      message_ = other.message_;
      stackTrace_ = other.stackTrace_;
    }

    /// <summary>
    /// Makes a deep copy of this Error
    /// </summary>
    /// <returns></returns>
    public Error Clone() {
      return new Error(this);
    }

    public string Message {
      get { return message_; }
      set {
        // Null is rejected with an exception; assign an empty string to clear the field.
        message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public string StackTrace {
      get { return stackTrace_; }
      set {
        stackTrace_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Determines whether the specified Error is equal to this instance.
    /// </summary>
    /// <param name="other">The Error to compare with this instance.</param>
    /// <returns></returns>
    public override bool Equals(object other) {
      return Equals(other as Error);
    }

    /// <summary>
    /// Determines whether the specified Error is equal to this instance.
    /// </summary>
    /// <param name="other">The Error to compare with this instance.</param>
    /// <returns></returns>
    public bool Equals(Error other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Message != other.Message) return false;
      if (StackTrace != other.StackTrace) return false;
      return true;
    }

    /// <summary>
    /// Gets the hashcode.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode() {
      int hash = 1;
      // Empty strings are skipped, so they hash like unset fields, matching how they are
      // serialized.
      if (Message.Length != 0) hash ^= Message.GetHashCode();
      if (StackTrace.Length != 0) hash ^= StackTrace.GetHashCode();
      return hash;
    }

    /// <summary>
    /// converts the message to a string
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the data to the given coded output stream
    /// </summary>
    /// <param name="output"></param>
    public void WriteTo(pb::CodedOutputStream output) {
      // Empty strings are not written, so an Error with both fields empty serializes to zero
      // bytes.
      if (Message.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        output.WriteString(Message);
      }
      if (StackTrace.Length != 0) {
        // Tag 18 is field 2 with wire type 2: (2 << 3) | 2 = 18.
        output.WriteRawTag(18);
        output.WriteString(StackTrace);
      }
    }

    /// <summary>
    /// Calculates the size of this instance
    /// </summary>
    /// <returns></returns>
    public int CalculateSize() {
      int size = 0;
      if (Message.Length != 0) {
        // The size is one byte for the tag plus the length prefix and the UTF-8 bytes; a
        // 5-character ASCII message takes 1 + 1 + 5 = 7 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
      }
      if (StackTrace.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(StackTrace);
      }
      return size;
    }

    /// <summary>
    /// Merges the given Error into this instance
    /// </summary>
    /// <param name="other">The Error to merge with this instance.</param>
    public void MergeFrom(Error other) {
      if (other == null) {
        return;
      }
      // Only non-empty strings overwrite, so merging an Error with an empty message keeps the
      // existing one.
      if (other.Message.Length != 0) {
        Message = other.Message;
      }
      if (other.StackTrace.Length != 0) {
        StackTrace = other.StackTrace;
      }
    }

    /// <summary>
    /// Merges the data in the given coded input stream with this instance.
    /// </summary>
    /// <param name="input"></param>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // ReadString decodes UTF-8, and the last occurrence of the field in the stream wins.
            Message = input.ReadString();
            break;
          }
          case 18: {
            StackTrace = input.ReadString();
            break;
          }
        }
      }
    }

    private static readonly pb::MessageParser<Error> _parser = new pb::MessageParser<Error>(() => new Error());
  }

  #endregion

}

#endregion Designer generated code
