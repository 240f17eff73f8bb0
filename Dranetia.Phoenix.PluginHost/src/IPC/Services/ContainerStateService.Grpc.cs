#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.IPC.Services {
  /// <summary>
  /// The static fields below are readonly and are set once, in textual order, before the class is
  /// first used. Every client instance and every BindService call therefore shares the same
  /// marshaller and Method objects, and neither side can change them at run time.
  /// </summary>
  public static class ContainerStateService
  {
    /// <summary>
    /// Fully qualified service name that becomes the first segment of every method path. For Play
    /// the path is /Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService/Play. Client and
    /// server must use the same string, because a server with no handler registered for a path
    /// answers with status Unimplemented.
    /// </summary>
    static readonly string __ServiceName = "Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService";

    /// <summary>
    /// Serializes an EnableFullScreenRequest with MessageExtensions.ToByteArray and rebuilds it
    /// with that type's static Parser.ParseFrom(byte[]). Bytes that do not form a valid message
    /// make ParseFrom throw InvalidProtocolBufferException, and the call then fails instead of
    /// reaching the handler. Only __Method_EnableFullScreen reads this field.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest> __Marshaller_EnableFullScreenRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest.Parser.ParseFrom);
    /// <summary>
    /// Reply marshaller for 22 of the 23 methods; GetDataSourceIds alone uses a different reply
    /// type. Any change to the Response message therefore affects the replies of almost every call
    /// in this service at once.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Marshaller_Response = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Response.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_EnableDragDrop. Like every marshaller here, it
    /// holds only a lambda and a method group with no state of their own, so one instance serves
    /// all concurrent calls.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest> __Marshaller_EnableDragDropRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_EnableJoystickMode. ExitJoystickMode uses its own
    /// message type, ExitJoystickModeRequest, whose marshaller is last in this list, so the two
    /// requests can carry different fields.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest> __Marshaller_EnableJoystickModeRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_Play. The server-side Play handler receives the
    /// PlayRequest that ParseFrom rebuilds from the bytes this marshaller produced on the client
    /// side.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest> __Marshaller_PlayRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_Seek. The handler receives a SeekRequest rebuilt by
    /// Parser.ParseFrom from the serialized bytes.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest> __Marshaller_SeekRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest.Parser.ParseFrom);
    /// <summary>
    /// Marshaller for SpeedAdjRequest, which travels under the wire name AdjustSpeed. The message
    /// name and the method name differ, so search for both names when tracing this call through
    /// client and server.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest> __Marshaller_SpeedAdjRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest.Parser.ParseFrom);
    /// <summary>
    /// Shared by four methods: Pause, UnPause, JumpToLive and RemoveAllOverlays. All four send the
    /// same message type and are told apart only by their wire names, so a field added to Request
    /// becomes visible to all four handlers.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request> __Marshaller_Request = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.Request.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_InitiateDataSources. The reply to that call is the
    /// common Response; GetDataSourceIds is the call that returns ids.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest> __Marshaller_InitiateDataSourcesRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_LaunchContent. The reply comes back through the
    /// shared Response marshaller above.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest> __Marshaller_LaunchContentRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_SetJoystickLimits. EnableJoystickMode and
    /// ExitJoystickMode each carry their own request types instead of this one.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest> __Marshaller_SetJoystickLimitsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_SetOverlayAnchor. The overlay calls further down do
    /// not use it.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest> __Marshaller_SetOverlayAnchorRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Parser.ParseFrom);
    /// <summary>
    /// Shared by DrawOverlay and UpdateOverlay. Both calls send a DrawOverlayRequest, so the server
    /// tells them apart only by method name, and any change to the message's fields applies to both
    /// calls.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest> __Marshaller_DrawOverlayRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_RemoveOverlay. RemoveAllOverlays sends the shared
    /// Request type instead.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest> __Marshaller_RemoveOverlayRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_EnableVideoCellNotifications. The answer to that
    /// call comes back as a single Response.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest> __Marshaller_VideoCellNotificationsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_EnableVideoViewNotifications. It has a separate
    /// type from the video-cell variant above, so the two requests can differ in their fields.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest> __Marshaller_VideoViewNotificationsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest.Parser.ParseFrom);
    /// <summary>
    /// The message name is singular (CameraOnScreenNotificationRequest), while the method it feeds,
    /// EnableCameraOnScreenNotifications, is plural. Search for both spellings when following this
    /// call.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest> __Marshaller_CameraOnScreenNotificationRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller for DataSourceNumber, which is the input of GetDataSourceIds and of no
    /// other method in this service.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber> __Marshaller_DataSourceNumber = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber.Parser.ParseFrom);
    /// <summary>
    /// Reply marshaller for GetDataSourceIdsResponse. It is the only reply type in the service
    /// besides Response, and only __Method_GetDataSourceIds uses it.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> __Marshaller_GetDataSourceIdsResponse = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse.Parser.ParseFrom);
    /// <summary>
    /// Request marshaller used only by __Method_LoadDataSourceAtTime. That call replies with the
    /// shared Response.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest> __Marshaller_LoadDataSourceAtTimeRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest.Parser.ParseFrom);
    /// <summary>
    /// Last marshaller in the list. Static readonly fields run their initializers in textual order,
    /// so every marshaller must stay above the Method fields below. If one were moved beneath the
    /// Method that reads it, that Method would capture a null marshaller.
    /// </summary>
    static readonly grpc::Marshaller<global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest> __Marshaller_ExitJoystickModeRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest.Parser.ParseFrom);

    /// <summary>
    /// Descriptor for the unary call EnableFullScreen: one EnableFullScreenRequest goes in and one
    /// Response comes out. The path is
    /// /Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService/EnableFullScreen. The name
    /// string must match the service definition exactly, including case, or the server will find no
    /// handler.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_EnableFullScreen = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EnableFullScreen",
        __Marshaller_EnableFullScreenRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for EnableDragDrop, pairing its own request marshaller with the shared Response
    /// marshaller. BindService and ContainerStateServiceClient both use this one object, so the
    /// name and marshallers set here apply to both directions.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_EnableDragDrop = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EnableDragDrop",
        __Marshaller_EnableDragDropRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for EnableJoystickMode. Its counterpart, ExitJoystickMode, is declared last and
    /// uses a different request type.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_EnableJoystickMode = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EnableJoystickMode",
        __Marshaller_EnableJoystickModeRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for Play. MethodType.Unary tells the runtime to expect exactly one request
    /// message and one reply message, which is why the client can use BlockingUnaryCall and
    /// AsyncUnaryCall for this call.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_Play = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Play",
        __Marshaller_PlayRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for Seek, addressed at
    /// /Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService/Seek, with a SeekRequest in
    /// and a Response out.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_Seek = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Seek",
        __Marshaller_SeekRequest,
        __Marshaller_Response);

    /// <summary>
    /// The field name and the wire name are AdjustSpeed, but the request type is SpeedAdjRequest.
    /// The server handler and the client methods all use the AdjustSpeed name.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_AdjustSpeed = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AdjustSpeed",
        __Marshaller_SpeedAdjRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for Pause, which takes the shared Request message. Pause, UnPause, JumpToLive and
    /// RemoveAllOverlays all reuse __Marshaller_Request and differ only in their name strings.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_Pause = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Pause",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for UnPause. It has the same message types as Pause, so only the UnPause name
    /// string routes it to a different handler.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_UnPause = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UnPause",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for JumpToLive, which also takes the shared Request. A typo in its name string
    /// would send calls to a path that has no handler.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_JumpToLive = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "JumpToLive",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for InitiateDataSources, answered with the common Response.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_InitiateDataSources = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "InitiateDataSources",
        __Marshaller_InitiateDataSourcesRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for LaunchContent, with a LaunchContentRequest in and a Response out.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_LaunchContent = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LaunchContent",
        __Marshaller_LaunchContentRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for SetJoystickLimits, with a SetJoystickLimitsRequest in and a Response out.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_SetJoystickLimits = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetJoystickLimits",
        __Marshaller_SetJoystickLimitsRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for SetOverlayAnchor, with a SetOverlayAnchorRequest in and a Response out.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_SetOverlayAnchor = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetOverlayAnchor",
        __Marshaller_SetOverlayAnchorRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for DrawOverlay. It shares both its request marshaller and its reply marshaller
    /// with UpdateOverlay below.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_DrawOverlay = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "DrawOverlay",
        __Marshaller_DrawOverlayRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for UpdateOverlay. Its generic arguments and marshallers are identical to those
    /// of DrawOverlay, so passing the wrong one of the two descriptors to CreateCall would still
    /// compile but would reach the other handler.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_UpdateOverlay = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UpdateOverlay",
        __Marshaller_DrawOverlayRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for RemoveOverlay, which has its own request type, unlike RemoveAllOverlays.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_RemoveOverlay = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveOverlay",
        __Marshaller_RemoveOverlayRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for RemoveAllOverlays, the fourth method that sends the shared Request message.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_RemoveAllOverlays = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.Request, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveAllOverlays",
        __Marshaller_Request,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for EnableVideoCellNotifications. Like every other call here it is unary, so the
    /// server answers once with a Response rather than with a stream.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_EnableVideoCellNotifications = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EnableVideoCellNotifications",
        __Marshaller_VideoCellNotificationsRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for EnableVideoViewNotifications: one VideoViewNotificationsRequest in, one
    /// Response out.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_EnableVideoViewNotifications = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EnableVideoViewNotifications",
        __Marshaller_VideoViewNotificationsRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for EnableCameraOnScreenNotifications, whose request type keeps the singular name
    /// CameraOnScreenNotificationRequest.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_EnableCameraOnScreenNotifications = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EnableCameraOnScreenNotifications",
        __Marshaller_CameraOnScreenNotificationRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for GetDataSourceIds, the only method whose reply is not Response. A
    /// DataSourceNumber goes out and a GetDataSourceIdsResponse comes back, so its client methods
    /// and its handler use that reply type.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> __Method_GetDataSourceIds = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber, global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetDataSourceIds",
        __Marshaller_DataSourceNumber,
        __Marshaller_GetDataSourceIdsResponse);

    /// <summary>
    /// Descriptor for LoadDataSourceAtTime, with a LoadDataSourceAtTimeRequest in and a Response
    /// out.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_LoadDataSourceAtTime = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "LoadDataSourceAtTime",
        __Marshaller_LoadDataSourceAtTimeRequest,
        __Marshaller_Response);

    /// <summary>
    /// Descriptor for ExitJoystickMode, the last of the 23 descriptors and the last entry that
    /// BindService adds.
    /// </summary>
    static readonly grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> __Method_ExitJoystickMode = new grpc::Method<global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest, global::Dranetia.Phoenix.PluginHost.IPC.Services.Response>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ExitJoystickMode",
        __Marshaller_ExitJoystickModeRequest,
        __Marshaller_Response);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Looks up this service's protobuf descriptor as entry 0 of the file descriptor held by
      // ContainerStateServiceReflection. The index is positional, so it is correct only while
      // ContainerStateService is the first service declared in that file. If another service were
      // declared before it, this property would return that other service's descriptor.
      get { return global::Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateServiceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    public static grpc::ServerServiceDefinition BindService(IContainerStateService serviceImpl)
    {
      // Builds a server definition by pairing each Method descriptor with the matching handler on
      // serviceImpl. Each handler becomes a delegate taking the request and a ServerCallContext
      // and returning a Task of the reply. All 23 methods are registered, so an implementation
      // must supply every one of them. The result is added to a Grpc.Core Server's Services before
      // Start; a path not registered here gets status Unimplemented.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_EnableFullScreen, serviceImpl.EnableFullScreen)
          .AddMethod(__Method_EnableDragDrop, serviceImpl.EnableDragDrop)
          .AddMethod(__Method_EnableJoystickMode, serviceImpl.EnableJoystickMode)
          .AddMethod(__Method_Play, serviceImpl.Play)
          .AddMethod(__Method_Seek, serviceImpl.Seek)
          .AddMethod(__Method_AdjustSpeed, serviceImpl.AdjustSpeed)
          .AddMethod(__Method_Pause, serviceImpl.Pause)
          .AddMethod(__Method_UnPause, serviceImpl.UnPause)
          .AddMethod(__Method_JumpToLive, serviceImpl.JumpToLive)
          .AddMethod(__Method_InitiateDataSources, serviceImpl.InitiateDataSources)
          .AddMethod(__Method_LaunchContent, serviceImpl.LaunchContent)
          .AddMethod(__Method_SetJoystickLimits, serviceImpl.SetJoystickLimits)
          .AddMethod(__Method_SetOverlayAnchor, serviceImpl.SetOverlayAnchor)
          .AddMethod(__Method_DrawOverlay, serviceImpl.DrawOverlay)
          .AddMethod(__Method_UpdateOverlay, serviceImpl.UpdateOverlay)
          .AddMethod(__Method_RemoveOverlay, serviceImpl.RemoveOverlay)
          .AddMethod(__Method_RemoveAllOverlays, serviceImpl.RemoveAllOverlays)
          .AddMethod(__Method_EnableVideoCellNotifications, serviceImpl.EnableVideoCellNotifications)
          .AddMethod(__Method_EnableVideoViewNotifications, serviceImpl.EnableVideoViewNotifications)
          .AddMethod(__Method_EnableCameraOnScreenNotifications, serviceImpl.EnableCameraOnScreenNotifications)
          .AddMethod(__Method_GetDataSourceIds, serviceImpl.GetDataSourceIds)
          .AddMethod(__Method_LoadDataSourceAtTime, serviceImpl.LoadDataSourceAtTime)
          .AddMethod(__Method_ExitJoystickMode, serviceImpl.ExitJoystickMode)
          .Build();
    }

    /// <summary>Creates a new client for ContainerStateService</summary>
    public static ContainerStateServiceClient NewClient(grpc::Channel channel)
    {
      // Equivalent to calling the constructor directly: channel is passed straight through to the
      // ChannelClientBase constructor, and a new client object is returned on each call.
      return new ContainerStateServiceClient(channel);
    }

    /// <summary>Interface for server-side implementations of ContainerStateService</summary>
    public interface IContainerStateService
    {
      /// <summary>
      /// Handler for EnableFullScreen. The ServerCallContext carries the caller's deadline,
      /// cancellation token and request headers. An RpcException thrown by the handler, or by its
      /// task, sends that exception's status to the client; any other exception reaches the client
      /// as status Unknown.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableFullScreen(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for EnableDragDrop. The returned task must complete with a non-null Response,
      /// because ToByteArray cannot serialize null and the call would then fail.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableDragDrop(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for EnableJoystickMode. Separate calls may run their handlers at the same time, so
      /// any state shared inside the implementation needs its own synchronization.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for Play. Returning a task that ends in an exception has the same effect as
      /// throwing, and that exception decides the status the client sees.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> Play(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for Seek. The context's CancellationToken is signalled when the client cancels or
      /// the deadline passes, so long-running work can observe it and stop early.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> Seek(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler registered under the wire name AdjustSpeed; its request arrives as a
      /// SpeedAdjRequest.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> AdjustSpeed(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for Pause, which receives the shared Request message that UnPause, JumpToLive and
      /// RemoveAllOverlays also receive.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> Pause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for UnPause. BindService maps only the UnPause path here, even though Pause has
      /// the same signature.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UnPause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for JumpToLive, which also takes the shared Request message.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> JumpToLive(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for InitiateDataSources. It answers with the common Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> InitiateDataSources(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for LaunchContent. It answers with the common Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LaunchContent(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for SetJoystickLimits. It answers with the common Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetJoystickLimits(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for SetOverlayAnchor. It answers with the common Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetOverlayAnchor(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for DrawOverlay. UpdateOverlay below receives the same DrawOverlayRequest type.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> DrawOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for UpdateOverlay. BindService maps the UpdateOverlay path here and not to
      /// DrawOverlay, even though the two request types match.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UpdateOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for RemoveOverlay, which receives its own RemoveOverlayRequest type.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for RemoveAllOverlays, which receives the shared Request message.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveAllOverlays(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for EnableVideoCellNotifications. As a unary call it can answer only once, with a
      /// single Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoCellNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for EnableVideoViewNotifications, which also answers once with a Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoViewNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for EnableCameraOnScreenNotifications, whose request type is
      /// CameraOnScreenNotificationRequest.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableCameraOnScreenNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for GetDataSourceIds, the one handler whose task yields a GetDataSourceIdsResponse
      /// rather than a Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> GetDataSourceIds(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for LoadDataSourceAtTime. It answers with the common Response.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadDataSourceAtTime(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::ServerCallContext context);

      /// <summary>
      /// Handler for ExitJoystickMode, the last handler that BindService registers.
      /// </summary>
      global::System.Threading.Tasks.Task<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ExitJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::ServerCallContext context);
    }

    /// <summary>Client interface for ContainerStateService</summary>
    public interface IContainerStateServiceClient
    {
      /// <summary>
      /// Each call appears here in four forms: blocking or async, and taking either separate
      /// headers, deadline and cancellation token, or a ready CallOptions. The blocking form waits
      /// for the Response and throws RpcException if the call ends with a non-OK status. Omitted
      /// arguments mean no extra headers, no deadline and no cancellation. Code written against
      /// this interface can be given a test double instead of a live client.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableFullScreen(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      /// <summary>
      /// The same blocking call, but with a caller-built CallOptions. That object can carry
      /// settings the separate-argument form lacks, such as write options or call credentials.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableFullScreen(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::CallOptions options);
      /// <summary>
      /// Async form: returns an AsyncUnaryCall that can be awaited for the Response and that also
      /// exposes the response headers, the final status and the trailers.
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableFullScreenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      /// <summary>
      /// Async form taking a ready CallOptions instead of separate arguments.
      /// </summary>
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableFullScreenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for EnableDragDrop, with the same shapes as the EnableFullScreen group
      /// above.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableDragDrop(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableDragDrop(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableDragDropAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableDragDropAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for EnableJoystickMode. ExitJoystickMode has its own group at the end of
      /// this interface.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for Play, each sending a PlayRequest.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Play(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Play(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for Seek, each sending a SeekRequest.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Seek(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Seek(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SeekAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SeekAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for AdjustSpeed, which take a SpeedAdjRequest.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response AdjustSpeed(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response AdjustSpeed(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> AdjustSpeedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> AdjustSpeedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for Pause, which take the shared Request message.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Pause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Pause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for UnPause, which also take the shared Request message.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UnPause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UnPause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UnPauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UnPauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for JumpToLive, which also take the shared Request message.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response JumpToLive(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response JumpToLive(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> JumpToLiveAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> JumpToLiveAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for InitiateDataSources.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response InitiateDataSources(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response InitiateDataSources(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> InitiateDataSourcesAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> InitiateDataSourcesAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for LaunchContent.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LaunchContent(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LaunchContent(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LaunchContentAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LaunchContentAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for SetJoystickLimits.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetJoystickLimits(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetJoystickLimits(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetJoystickLimitsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetJoystickLimitsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for SetOverlayAnchor.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetOverlayAnchor(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetOverlayAnchor(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetOverlayAnchorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetOverlayAnchorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for DrawOverlay, which take a DrawOverlayRequest.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response DrawOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response DrawOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> DrawOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> DrawOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for UpdateOverlay. They take the same DrawOverlayRequest as DrawOverlay but
      /// reach a different handler.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UpdateOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UpdateOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UpdateOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UpdateOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for RemoveOverlay.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for RemoveAllOverlays, which take the shared Request message.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveAllOverlays(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveAllOverlays(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveAllOverlaysAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveAllOverlaysAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for EnableVideoCellNotifications.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoCellNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoCellNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoCellNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoCellNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for EnableVideoViewNotifications.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoViewNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoViewNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoViewNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoViewNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for EnableCameraOnScreenNotifications.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableCameraOnScreenNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableCameraOnScreenNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableCameraOnScreenNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableCameraOnScreenNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for GetDataSourceIds. These are the only members of this interface whose
      /// result is GetDataSourceIdsResponse or AsyncUnaryCall of it.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse GetDataSourceIds(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse GetDataSourceIds(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> GetDataSourceIdsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> GetDataSourceIdsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for LoadDataSourceAtTime.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadDataSourceAtTime(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadDataSourceAtTime(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadDataSourceAtTimeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadDataSourceAtTimeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::CallOptions options);

      /// <summary>
      /// The four forms for ExitJoystickMode.
      /// </summary>
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response ExitJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      global::Dranetia.Phoenix.PluginHost.IPC.Services.Response ExitJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::CallOptions options);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ExitJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default);
      grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ExitJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::CallOptions options);
    }

    /// <summary>Client for ContainerStateService</summary>
    public class ContainerStateServiceClient : ChannelClientBase, IContainerStateServiceClient
    {
      /// <summary>Creates a new client for ContainerStateService</summary>
      public ContainerStateServiceClient(grpc::Channel channel) : base(channel)
      {
      }

      /// <summary>
      /// Blocking EnableFullScreen. It wraps headers, deadline and cancellationToken in a new
      /// CallOptions and asks the base class's CreateCall for the call details of
      /// __Method_EnableFullScreen. It then runs them with Calls.BlockingUnaryCall, which returns
      /// the Response or throws RpcException. For a five-second limit, pass deadline:
      /// DateTime.UtcNow.AddSeconds(5); if that time passes first, the exception's status is
      /// DeadlineExceeded.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableFullScreen(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableFullScreen, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Overload taking prebuilt options, which are handed to CreateCall unchanged, so any
      /// deadline, token or headers they hold apply as they are.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableFullScreen(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableFullScreen, options), request);
      }

      /// <summary>
      /// Async EnableFullScreen. Calls.AsyncUnaryCall starts the call and returns at once with an
      /// AsyncUnaryCall. Awaiting it yields the Response or throws RpcException, and disposing it
      /// before completion cancels the call.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableFullScreenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableFullScreen, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async overload with prebuilt CallOptions, passed through to CreateCall as they are.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableFullScreenAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableFullScreenRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableFullScreen, options), request);
      }

      /// <summary>
      /// Blocking EnableDragDrop, following the same steps as EnableFullScreen but with
      /// __Method_EnableDragDrop. It holds the calling thread until the reply or an error arrives.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableDragDrop(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableDragDrop, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking EnableDragDrop with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableDragDrop(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableDragDrop, options), request);
      }

      /// <summary>
      /// Async EnableDragDrop. Cancelling cancellationToken while the call is running ends it with
      /// status Cancelled, which surfaces as an RpcException when the call is awaited.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableDragDropAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableDragDrop, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async EnableDragDrop with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableDragDropAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableDragDropRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableDragDrop, options), request);
      }

      /// <summary>
      /// Blocking EnableJoystickMode over __Method_EnableJoystickMode. The headers, if given,
      /// travel to the server as request metadata, where the handler reads them from
      /// ServerCallContext.RequestHeaders.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableJoystickMode, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking EnableJoystickMode with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableJoystickMode, options), request);
      }

      /// <summary>
      /// Async EnableJoystickMode; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableJoystickMode, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async EnableJoystickMode with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.EnableJoystickModeRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableJoystickMode, options), request);
      }

      /// <summary>
      /// Blocking Play. It builds CallOptions from the separate arguments, creates the call for
      /// __Method_Play and waits for the Response.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Play(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Play, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking Play with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Play(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Play, options), request);
      }

      /// <summary>
      /// Async Play. The call is already under way when this method returns, so the caller only
      /// chooses when to await the result.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Play, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async Play with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.PlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Play, options), request);
      }

      /// <summary>
      /// Blocking Seek over __Method_Seek. With no deadline and no token, it waits as long as the
      /// server takes to answer.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Seek(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Seek, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking Seek with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Seek(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Seek, options), request);
      }

      /// <summary>
      /// Async Seek; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SeekAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Seek, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async Seek with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SeekAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SeekRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Seek, options), request);
      }

      /// <summary>
      /// Blocking AdjustSpeed, sending a SpeedAdjRequest through __Method_AdjustSpeed.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response AdjustSpeed(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_AdjustSpeed, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking AdjustSpeed with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response AdjustSpeed(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_AdjustSpeed, options), request);
      }

      /// <summary>
      /// Async AdjustSpeed; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> AdjustSpeedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_AdjustSpeed, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async AdjustSpeed with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> AdjustSpeedAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SpeedAdjRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_AdjustSpeed, options), request);
      }

      /// <summary>
      /// Blocking Pause. It sends the shared Request message, so it pairs with __Method_Pause and
      /// not with the UnPause descriptor that has the same types.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Pause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Pause, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking Pause with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response Pause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_Pause, options), request);
      }

      /// <summary>
      /// Async Pause; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Pause, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async Pause with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> PauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_Pause, options), request);
      }

      /// <summary>
      /// Blocking UnPause over __Method_UnPause, sending the shared Request message.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UnPause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_UnPause, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking UnPause with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UnPause(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_UnPause, options), request);
      }

      /// <summary>
      /// Async UnPause; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UnPauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_UnPause, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async UnPause with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UnPauseAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_UnPause, options), request);
      }

      /// <summary>
      /// Blocking JumpToLive over __Method_JumpToLive, sending the shared Request message.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response JumpToLive(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_JumpToLive, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking JumpToLive with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response JumpToLive(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_JumpToLive, options), request);
      }

      /// <summary>
      /// Async JumpToLive; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> JumpToLiveAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_JumpToLive, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async JumpToLive with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> JumpToLiveAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_JumpToLive, options), request);
      }

      /// <summary>
      /// Blocking InitiateDataSources over __Method_InitiateDataSources; it returns the common
      /// Response, not a list of ids.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response InitiateDataSources(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_InitiateDataSources, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking InitiateDataSources with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response InitiateDataSources(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_InitiateDataSources, options), request);
      }

      /// <summary>
      /// Async InitiateDataSources; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> InitiateDataSourcesAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_InitiateDataSources, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async InitiateDataSources with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> InitiateDataSourcesAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.InitiateDataSourcesRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_InitiateDataSources, options), request);
      }

      /// <summary>
      /// Blocking LaunchContent over __Method_LaunchContent.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LaunchContent(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_LaunchContent, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking LaunchContent with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LaunchContent(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_LaunchContent, options), request);
      }

      /// <summary>
      /// Async LaunchContent; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LaunchContentAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_LaunchContent, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async LaunchContent with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LaunchContentAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LaunchContentRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_LaunchContent, options), request);
      }

      /// <summary>
      /// Blocking SetJoystickLimits over __Method_SetJoystickLimits.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetJoystickLimits(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetJoystickLimits, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking SetJoystickLimits with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetJoystickLimits(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetJoystickLimits, options), request);
      }

      /// <summary>
      /// Async SetJoystickLimits; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetJoystickLimitsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetJoystickLimits, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async SetJoystickLimits with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetJoystickLimitsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetJoystickLimitsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetJoystickLimits, options), request);
      }

      /// <summary>
      /// Blocking SetOverlayAnchor over __Method_SetOverlayAnchor.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetOverlayAnchor(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetOverlayAnchor, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking SetOverlayAnchor with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response SetOverlayAnchor(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_SetOverlayAnchor, options), request);
      }

      /// <summary>
      /// Async SetOverlayAnchor; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetOverlayAnchorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetOverlayAnchor, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async SetOverlayAnchor with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> SetOverlayAnchorAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_SetOverlayAnchor, options), request);
      }

      /// <summary>
      /// Blocking DrawOverlay, created from __Method_DrawOverlay. Using __Method_UpdateOverlay here
      /// would still compile, because the types match, but the request would reach the other
      /// handler.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response DrawOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_DrawOverlay, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking DrawOverlay with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response DrawOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_DrawOverlay, options), request);
      }

      /// <summary>
      /// Async DrawOverlay; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> DrawOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_DrawOverlay, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async DrawOverlay with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> DrawOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_DrawOverlay, options), request);
      }

      /// <summary>
      /// Blocking UpdateOverlay over __Method_UpdateOverlay, sending the same DrawOverlayRequest
      /// type as DrawOverlay.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UpdateOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_UpdateOverlay, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking UpdateOverlay with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response UpdateOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_UpdateOverlay, options), request);
      }

      /// <summary>
      /// Async UpdateOverlay; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UpdateOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_UpdateOverlay, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async UpdateOverlay with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> UpdateOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DrawOverlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_UpdateOverlay, options), request);
      }

      /// <summary>
      /// Blocking RemoveOverlay over __Method_RemoveOverlay, sending a RemoveOverlayRequest.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_RemoveOverlay, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking RemoveOverlay with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveOverlay(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_RemoveOverlay, options), request);
      }

      /// <summary>
      /// Async RemoveOverlay; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_RemoveOverlay, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async RemoveOverlay with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveOverlayAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.RemoveOverlayRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_RemoveOverlay, options), request);
      }

      /// <summary>
      /// Blocking RemoveAllOverlays over __Method_RemoveAllOverlays, sending the shared Request
      /// message.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveAllOverlays(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_RemoveAllOverlays, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking RemoveAllOverlays with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response RemoveAllOverlays(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_RemoveAllOverlays, options), request);
      }

      /// <summary>
      /// Async RemoveAllOverlays; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveAllOverlaysAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_RemoveAllOverlays, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async RemoveAllOverlays with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> RemoveAllOverlaysAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.Request request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_RemoveAllOverlays, options), request);
      }

      /// <summary>
      /// Blocking EnableVideoCellNotifications. This is a single request and reply; this client
      /// offers no streaming call for it.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoCellNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableVideoCellNotifications, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking EnableVideoCellNotifications with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoCellNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableVideoCellNotifications, options), request);
      }

      /// <summary>
      /// Async EnableVideoCellNotifications; awaiting the returned AsyncUnaryCall gives the
      /// Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoCellNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableVideoCellNotifications, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async EnableVideoCellNotifications with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoCellNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoCellNotificationsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableVideoCellNotifications, options), request);
      }

      /// <summary>
      /// Blocking EnableVideoViewNotifications over __Method_EnableVideoViewNotifications.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoViewNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableVideoViewNotifications, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking EnableVideoViewNotifications with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableVideoViewNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableVideoViewNotifications, options), request);
      }

      /// <summary>
      /// Async EnableVideoViewNotifications; awaiting the returned AsyncUnaryCall gives the
      /// Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoViewNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableVideoViewNotifications, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async EnableVideoViewNotifications with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableVideoViewNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.VideoViewNotificationsRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableVideoViewNotifications, options), request);
      }

      /// <summary>
      /// Blocking EnableCameraOnScreenNotifications, sending a CameraOnScreenNotificationRequest.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableCameraOnScreenNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableCameraOnScreenNotifications, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking EnableCameraOnScreenNotifications with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response EnableCameraOnScreenNotifications(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_EnableCameraOnScreenNotifications, options), request);
      }

      /// <summary>
      /// Async EnableCameraOnScreenNotifications; awaiting the returned AsyncUnaryCall gives the
      /// Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableCameraOnScreenNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableCameraOnScreenNotifications, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async EnableCameraOnScreenNotifications with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> EnableCameraOnScreenNotificationsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.CameraOnScreenNotificationRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_EnableCameraOnScreenNotifications, options), request);
      }

      /// <summary>
      /// Blocking GetDataSourceIds. It sends a DataSourceNumber and returns the
      /// GetDataSourceIdsResponse decoded by __Marshaller_GetDataSourceIdsResponse, or throws
      /// RpcException on a non-OK status.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse GetDataSourceIds(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetDataSourceIds, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking GetDataSourceIds with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse GetDataSourceIds(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_GetDataSourceIds, options), request);
      }

      /// <summary>
      /// Async GetDataSourceIds. Awaiting the returned AsyncUnaryCall yields a
      /// GetDataSourceIdsResponse rather than a Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> GetDataSourceIdsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetDataSourceIds, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async GetDataSourceIds with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.GetDataSourceIdsResponse> GetDataSourceIdsAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.DataSourceNumber request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_GetDataSourceIds, options), request);
      }

      /// <summary>
      /// Blocking LoadDataSourceAtTime over __Method_LoadDataSourceAtTime.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadDataSourceAtTime(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_LoadDataSourceAtTime, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking LoadDataSourceAtTime with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response LoadDataSourceAtTime(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_LoadDataSourceAtTime, options), request);
      }

      /// <summary>
      /// Async LoadDataSourceAtTime; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadDataSourceAtTimeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_LoadDataSourceAtTime, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async LoadDataSourceAtTime with caller-built CallOptions.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> LoadDataSourceAtTimeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.LoadDataSourceAtTimeRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_LoadDataSourceAtTime, options), request);
      }

      /// <summary>
      /// Blocking ExitJoystickMode. It sends an ExitJoystickModeRequest, a different type from the
      /// one EnableJoystickMode sends.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response ExitJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_ExitJoystickMode, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Blocking ExitJoystickMode with caller-built CallOptions.
      /// </summary>
      public global::Dranetia.Phoenix.PluginHost.IPC.Services.Response ExitJoystickMode(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.BlockingUnaryCall(CreateCall(__Method_ExitJoystickMode, options), request);
      }

      /// <summary>
      /// Async ExitJoystickMode; awaiting the returned AsyncUnaryCall gives the Response.
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ExitJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_ExitJoystickMode, new grpc::CallOptions(headers, deadline, cancellationToken)), request);
      }

      /// <summary>
      /// Async ExitJoystickMode with caller-built CallOptions, the last of the 92 client methods
      /// (four for each of the 23 calls).
      /// </summary>
      public grpc::AsyncUnaryCall<global::Dranetia.Phoenix.PluginHost.IPC.Services.Response> ExitJoystickModeAsync(global::Dranetia.Phoenix.PluginHost.IPC.Services.ExitJoystickModeRequest request, grpc::CallOptions options)
      {
        return grpc::Calls.AsyncUnaryCall(CreateCall(__Method_ExitJoystickMode, options), request);
      }
    }
  }
}
#endregion
