/*
 * Serves the gRPC service "LrApi.LrAgent" by pairing each of its 21 remote calls with protobuf
 * marshallers, a Method descriptor and an overridable handler on LrAgentBase. A host subclasses
 * LrAgentBase, overrides the calls it supports and passes the instance to one of the BindService
 * overloads, which attach every descriptor to the matching handler. On each call, the marshallers
 * decode the request and encode the responses through two shared helpers; these take a
 * buffer-based path when the message type allows it and fall back to byte arrays otherwise.
 * Connect, ScanPath and MeasureGeTargets stream their responses; the other eighteen calls are
 * unary.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace AlbeNex.LR.Api.Grpc {
  /// <summary>The LrAgent service definition</summary>
  internal static class LrAgent
  {
    /// <summary>
    /// Full service name shared by every Method descriptor below. gRPC builds each call path from
    /// it plus the method name, so Connect is reached at /LrApi.LrAgent/Connect, and clients must
    /// use the same string or their calls no longer match. Static readonly initializers run in
    /// textual order, so this field must stay above the descriptors that read it.
    /// </summary>
    static readonly string __ServiceName = "LrApi.LrAgent";

    /// <summary>
    /// Request and response marshallers for Connect. Each pairs the shared contextual serializer
    /// with a lambda that hands the message type's own Parser to the shared deserializer. Every
    /// marshaller is declared above the Method fields because static initializers run top to
    /// bottom; a Method field moved above its marshallers would capture null.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.ConnectRequest> __Marshaller_LrApi_ConnectRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.ConnectRequest.Parser));
    /// <summary>
    /// Connect streams its responses, so this marshaller runs once for each message the handler
    /// writes to the response stream, not once per call.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.ConnectResponse> __Marshaller_LrApi_ConnectResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.ConnectResponse.Parser));
    /// <summary>
    /// Marshallers for Disconnect, a unary call: at most one message crosses the wire in each
    /// direction, through the helpers further down.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.DisconnectRequest> __Marshaller_LrApi_DisconnectRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.DisconnectRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.DisconnectResponse> __Marshaller_LrApi_DisconnectResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.DisconnectResponse.Parser));
    /// <summary>
    /// Marshallers for Stop. The Parser given in the lambda must belong to the marshaller's own
    /// message type; the generic parameter of the deserialize helper ties the two together, so a
    /// mismatched parser does not compile.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.StopRequest> __Marshaller_LrApi_StopRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.StopRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.StopResponse> __Marshaller_LrApi_StopResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.StopResponse.Parser));
    /// <summary>
    /// Marshallers for GetPosition. Protobuf encodes a message with no fields set as zero bytes,
    /// and parsing zero bytes yields a non-null instance holding default values, so an empty
    /// request still arrives as an object.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.GetPositionRequest> __Marshaller_LrApi_GetPositionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.GetPositionRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.GetPositionResponse> __Marshaller_LrApi_GetPositionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.GetPositionResponse.Parser));
    /// <summary>
    /// Marshallers for SetPosition, read only by the SetPosition descriptor; each instance is
    /// created once and shared by every call to that method for as long as the process runs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetPositionRequest> __Marshaller_LrApi_SetPositionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetPositionRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetPositionResponse> __Marshaller_LrApi_SetPositionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetPositionResponse.Parser));
    /// <summary>
    /// Marshallers for MoveIncrement. They hold only their two delegates and the helpers keep no
    /// per-call state, so the same instances serve concurrent calls.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MoveIncrementRequest> __Marshaller_LrApi_MoveIncrementRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MoveIncrementRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MoveIncrementResponse> __Marshaller_LrApi_MoveIncrementResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MoveIncrementResponse.Parser));
    /// <summary>
    /// Marshallers for AutoFocus; serialization writes through the SerializationContext, and the
    /// payload is handed over once the helper calls Complete on it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.AutoFocusRequest> __Marshaller_LrApi_AutoFocusRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.AutoFocusRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.AutoFocusResponse> __Marshaller_LrApi_AutoFocusResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.AutoFocusResponse.Parser));
    /// <summary>
    /// Marshallers for MeasureMatteSphere; the response is encoded only after the handler's Task
    /// has produced it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereRequest> __Marshaller_LrApi_MeasureMatteSphereRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereResponse> __Marshaller_LrApi_MeasureMatteSphereResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereResponse.Parser));
    /// <summary>
    /// Marshallers for MeasureTrihedral. The protobuf parser does not reject fields it does not
    /// know, so a request built from a message definition with extra fields can still be decoded
    /// here.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MeasureTrihedralRequest> __Marshaller_LrApi_MeasureTrihedralRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MeasureTrihedralRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MeasureTrihedralResponse> __Marshaller_LrApi_MeasureTrihedralResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MeasureTrihedralResponse.Parser));
    /// <summary>
    /// Marshallers for ScanPath: the request is parsed once when the call starts, while the
    /// response marshaller runs again for every ScanPathResponse written to the stream.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.ScanPathRequest> __Marshaller_LrApi_ScanPathRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.ScanPathRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.ScanPathResponse> __Marshaller_LrApi_ScanPathResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.ScanPathResponse.Parser));
    /// <summary>
    /// Marshallers for OptimizeGeTargets, a unary call, unlike MeasureGeTargets right below it,
    /// which streams its responses.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsRequest> __Marshaller_LrApi_OptimizeGeTargetsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsResponse> __Marshaller_LrApi_OptimizeGeTargetsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsResponse.Parser));
    /// <summary>
    /// Marshallers for MeasureGeTargets; the response marshaller is invoked for each streamed
    /// message, so a long stream costs one serialization per message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsRequest> __Marshaller_LrApi_MeasureGeTargetsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsResponse> __Marshaller_LrApi_MeasureGeTargetsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsResponse.Parser));
    /// <summary>
    /// Marshallers for ShowUiElement. The encoded bytes carry no type name, so only the descriptor
    /// a call arrives on decides which parser reads its payload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.ShowUiElementRequest> __Marshaller_LrApi_ShowUiElementRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.ShowUiElementRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.ShowUiElementResponse> __Marshaller_LrApi_ShowUiElementResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.ShowUiElementResponse.Parser));
    /// <summary>
    /// Marshallers for HideUiElement, following the same request/response pattern as the show call
    /// above.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.HideUiElementRequest> __Marshaller_LrApi_HideUiElementRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.HideUiElementRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.HideUiElementResponse> __Marshaller_LrApi_HideUiElementResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.HideUiElementResponse.Parser));
    /// <summary>
    /// Marshallers for IsUiElementShown; its response carries the answer back to the caller in a
    /// single message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.IsUiElementShownRequest> __Marshaller_LrApi_IsUiElementShownRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.IsUiElementShownRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.IsUiElementShownResponse> __Marshaller_LrApi_IsUiElementShownResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.IsUiElementShownResponse.Parser));
    /// <summary>
    /// Marshallers for CaptureVideoFrame. For a buffer-capable response, the serializer sizes the
    /// payload first and writes straight into the transport buffer, avoiding an intermediate byte
    /// array, which saves most on large messages.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameRequest> __Marshaller_LrApi_CaptureVideoFrameRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameResponse> __Marshaller_LrApi_CaptureVideoFrameResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameResponse.Parser));
    /// <summary>
    /// Marshallers for SetDisplayFormat, consumed by the descriptor of the same name further down.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetDisplayFormatRequest> __Marshaller_LrApi_SetDisplayFormatRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetDisplayFormatRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetDisplayFormatResponse> __Marshaller_LrApi_SetDisplayFormatResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetDisplayFormatResponse.Parser));
    /// <summary>
    /// Marshallers for GetUserInteractionMode; the matching set call has its own distinct pair
    /// right after.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeRequest> __Marshaller_LrApi_GetUserInteractionModeRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeResponse> __Marshaller_LrApi_GetUserInteractionModeResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeResponse.Parser));
    /// <summary>
    /// Marshallers for SetUserInteractionMode, separate types from the get call, so the two cannot
    /// be swapped on the wire without a parse into the wrong shape.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeRequest> __Marshaller_LrApi_SetUserInteractionModeRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeResponse> __Marshaller_LrApi_SetUserInteractionModeResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeResponse.Parser));
    /// <summary>
    /// Marshallers for GetSettings. Like every pair above, they must stay above their Method field
    /// because of the initialization order.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.GetSettingsRequest> __Marshaller_LrApi_GetSettingsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.GetSettingsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.GetSettingsResponse> __Marshaller_LrApi_GetSettingsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.GetSettingsResponse.Parser));
    /// <summary>
    /// Last marshaller pair, for SetSettings; a new call added to the service needs its pair here,
    /// above the descriptor section.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetSettingsRequest> __Marshaller_LrApi_SetSettingsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetSettingsRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::AlbeNex.LR.Api.Grpc.SetSettingsResponse> __Marshaller_LrApi_SetSettingsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::AlbeNex.LR.Api.Grpc.SetSettingsResponse.Parser));

    /// <summary>
    /// Descriptor for Connect, marked ServerStreaming: the client sends one ConnectRequest and
    /// reads ConnectResponse messages until the server handler's Task completes. Both BindService
    /// overloads pair it with a ServerStreamingServerMethod handler, the delegate kind for this
    /// call type, so changing one means changing the other.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.ConnectRequest, global::AlbeNex.LR.Api.Grpc.ConnectResponse> __Method_Connect = new grpc::Method<global::AlbeNex.LR.Api.Grpc.ConnectRequest, global::AlbeNex.LR.Api.Grpc.ConnectResponse>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "Connect",
        __Marshaller_LrApi_ConnectRequest,
        __Marshaller_LrApi_ConnectResponse);

    /// <summary>
    /// Descriptor for Disconnect, a unary call. The name string is the wire name and is matched
    /// exactly, case included, against the path of each incoming call.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.DisconnectRequest, global::AlbeNex.LR.Api.Grpc.DisconnectResponse> __Method_Disconnect = new grpc::Method<global::AlbeNex.LR.Api.Grpc.DisconnectRequest, global::AlbeNex.LR.Api.Grpc.DisconnectResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Disconnect",
        __Marshaller_LrApi_DisconnectRequest,
        __Marshaller_LrApi_DisconnectResponse);

    /// <summary>
    /// Descriptor for Stop. Each descriptor combines the service name, the call type, the wire name
    /// and the two marshallers; the server uses it to route a path to the bound handler and to
    /// decode and encode that call's messages.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.StopRequest, global::AlbeNex.LR.Api.Grpc.StopResponse> __Method_Stop = new grpc::Method<global::AlbeNex.LR.Api.Grpc.StopRequest, global::AlbeNex.LR.Api.Grpc.StopResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Stop",
        __Marshaller_LrApi_StopRequest,
        __Marshaller_LrApi_StopResponse);

    /// <summary>
    /// Descriptor for GetPosition, unary; its request marshaller decodes the incoming message
    /// before the handler runs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.GetPositionRequest, global::AlbeNex.LR.Api.Grpc.GetPositionResponse> __Method_GetPosition = new grpc::Method<global::AlbeNex.LR.Api.Grpc.GetPositionRequest, global::AlbeNex.LR.Api.Grpc.GetPositionResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetPosition",
        __Marshaller_LrApi_GetPositionRequest,
        __Marshaller_LrApi_GetPositionResponse);

    /// <summary>
    /// Descriptor for SetPosition, unary. The client receives the response only once the handler's
    /// Task finishes, so a handler awaiting a long operation holds the call open until then.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.SetPositionRequest, global::AlbeNex.LR.Api.Grpc.SetPositionResponse> __Method_SetPosition = new grpc::Method<global::AlbeNex.LR.Api.Grpc.SetPositionRequest, global::AlbeNex.LR.Api.Grpc.SetPositionResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetPosition",
        __Marshaller_LrApi_SetPositionRequest,
        __Marshaller_LrApi_SetPositionResponse);

    /// <summary>
    /// Descriptor for MoveIncrement, unary, with the MoveIncrement marshaller pair.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.MoveIncrementRequest, global::AlbeNex.LR.Api.Grpc.MoveIncrementResponse> __Method_MoveIncrement = new grpc::Method<global::AlbeNex.LR.Api.Grpc.MoveIncrementRequest, global::AlbeNex.LR.Api.Grpc.MoveIncrementResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "MoveIncrement",
        __Marshaller_LrApi_MoveIncrementRequest,
        __Marshaller_LrApi_MoveIncrementResponse);

    /// <summary>
    /// Descriptor for AutoFocus, unary; one request in, one response out.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.AutoFocusRequest, global::AlbeNex.LR.Api.Grpc.AutoFocusResponse> __Method_AutoFocus = new grpc::Method<global::AlbeNex.LR.Api.Grpc.AutoFocusRequest, global::AlbeNex.LR.Api.Grpc.AutoFocusResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AutoFocus",
        __Marshaller_LrApi_AutoFocusRequest,
        __Marshaller_LrApi_AutoFocusResponse);

    /// <summary>
    /// Descriptor for MeasureMatteSphere, unary, encoded with its own pair of marshallers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereRequest, global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereResponse> __Method_MeasureMatteSphere = new grpc::Method<global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereRequest, global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "MeasureMatteSphere",
        __Marshaller_LrApi_MeasureMatteSphereRequest,
        __Marshaller_LrApi_MeasureMatteSphereResponse);

    /// <summary>
    /// Descriptor for MeasureTrihedral, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.MeasureTrihedralRequest, global::AlbeNex.LR.Api.Grpc.MeasureTrihedralResponse> __Method_MeasureTrihedral = new grpc::Method<global::AlbeNex.LR.Api.Grpc.MeasureTrihedralRequest, global::AlbeNex.LR.Api.Grpc.MeasureTrihedralResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "MeasureTrihedral",
        __Marshaller_LrApi_MeasureTrihedralRequest,
        __Marshaller_LrApi_MeasureTrihedralResponse);

    /// <summary>
    /// Descriptor for ScanPath, the second server-streaming call: results come back as any number
    /// of ScanPathResponse messages within one call.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.ScanPathRequest, global::AlbeNex.LR.Api.Grpc.ScanPathResponse> __Method_ScanPath = new grpc::Method<global::AlbeNex.LR.Api.Grpc.ScanPathRequest, global::AlbeNex.LR.Api.Grpc.ScanPathResponse>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "ScanPath",
        __Marshaller_LrApi_ScanPathRequest,
        __Marshaller_LrApi_ScanPathResponse);

    /// <summary>
    /// Descriptor for OptimizeGeTargets, unary, so the whole result arrives as a single response.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsRequest, global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsResponse> __Method_OptimizeGeTargets = new grpc::Method<global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsRequest, global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "OptimizeGeTargets",
        __Marshaller_LrApi_OptimizeGeTargetsRequest,
        __Marshaller_LrApi_OptimizeGeTargetsResponse);

    /// <summary>
    /// Descriptor for MeasureGeTargets, the third and last server-streaming call; its handler is
    /// bound with a ServerStreamingServerMethod in the binder overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsRequest, global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsResponse> __Method_MeasureGeTargets = new grpc::Method<global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsRequest, global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsResponse>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "MeasureGeTargets",
        __Marshaller_LrApi_MeasureGeTargetsRequest,
        __Marshaller_LrApi_MeasureGeTargetsResponse);

    /// <summary>
    /// Descriptor for ShowUiElement, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.ShowUiElementRequest, global::AlbeNex.LR.Api.Grpc.ShowUiElementResponse> __Method_ShowUiElement = new grpc::Method<global::AlbeNex.LR.Api.Grpc.ShowUiElementRequest, global::AlbeNex.LR.Api.Grpc.ShowUiElementResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ShowUiElement",
        __Marshaller_LrApi_ShowUiElementRequest,
        __Marshaller_LrApi_ShowUiElementResponse);

    /// <summary>
    /// Descriptor for HideUiElement, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.HideUiElementRequest, global::AlbeNex.LR.Api.Grpc.HideUiElementResponse> __Method_HideUiElement = new grpc::Method<global::AlbeNex.LR.Api.Grpc.HideUiElementRequest, global::AlbeNex.LR.Api.Grpc.HideUiElementResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "HideUiElement",
        __Marshaller_LrApi_HideUiElementRequest,
        __Marshaller_LrApi_HideUiElementResponse);

    /// <summary>
    /// Descriptor for IsUiElementShown, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.IsUiElementShownRequest, global::AlbeNex.LR.Api.Grpc.IsUiElementShownResponse> __Method_IsUiElementShown = new grpc::Method<global::AlbeNex.LR.Api.Grpc.IsUiElementShownRequest, global::AlbeNex.LR.Api.Grpc.IsUiElementShownResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "IsUiElementShown",
        __Marshaller_LrApi_IsUiElementShownRequest,
        __Marshaller_LrApi_IsUiElementShownResponse);

    /// <summary>
    /// Descriptor for CaptureVideoFrame, unary; the whole frame response travels as one message.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameRequest, global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameResponse> __Method_CaptureVideoFrame = new grpc::Method<global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameRequest, global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "CaptureVideoFrame",
        __Marshaller_LrApi_CaptureVideoFrameRequest,
        __Marshaller_LrApi_CaptureVideoFrameResponse);

    /// <summary>
    /// Descriptor for SetDisplayFormat, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.SetDisplayFormatRequest, global::AlbeNex.LR.Api.Grpc.SetDisplayFormatResponse> __Method_SetDisplayFormat = new grpc::Method<global::AlbeNex.LR.Api.Grpc.SetDisplayFormatRequest, global::AlbeNex.LR.Api.Grpc.SetDisplayFormatResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetDisplayFormat",
        __Marshaller_LrApi_SetDisplayFormatRequest,
        __Marshaller_LrApi_SetDisplayFormatResponse);

    /// <summary>
    /// Descriptor for GetUserInteractionMode, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeRequest, global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeResponse> __Method_GetUserInteractionMode = new grpc::Method<global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeRequest, global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetUserInteractionMode",
        __Marshaller_LrApi_GetUserInteractionModeRequest,
        __Marshaller_LrApi_GetUserInteractionModeResponse);

    /// <summary>
    /// Descriptor for SetUserInteractionMode, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeRequest, global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeResponse> __Method_SetUserInteractionMode = new grpc::Method<global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeRequest, global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetUserInteractionMode",
        __Marshaller_LrApi_SetUserInteractionModeRequest,
        __Marshaller_LrApi_SetUserInteractionModeResponse);

    /// <summary>
    /// Descriptor for GetSettings, unary.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.GetSettingsRequest, global::AlbeNex.LR.Api.Grpc.GetSettingsResponse> __Method_GetSettings = new grpc::Method<global::AlbeNex.LR.Api.Grpc.GetSettingsRequest, global::AlbeNex.LR.Api.Grpc.GetSettingsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSettings",
        __Marshaller_LrApi_GetSettingsRequest,
        __Marshaller_LrApi_GetSettingsResponse);

    /// <summary>
    /// Descriptor for SetSettings, the last of the 21 descriptors registered by both BindService
    /// overloads.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::AlbeNex.LR.Api.Grpc.SetSettingsRequest, global::AlbeNex.LR.Api.Grpc.SetSettingsResponse> __Method_SetSettings = new grpc::Method<global::AlbeNex.LR.Api.Grpc.SetSettingsRequest, global::AlbeNex.LR.Api.Grpc.SetSettingsResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetSettings",
        __Marshaller_LrApi_SetSettingsRequest,
        __Marshaller_LrApi_SetSettingsResponse);

    /// <summary>
    /// Serializer shared by every marshaller; it takes the message as IMessage, so one method
    /// serves all message types.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // Messages implementing IBufferMessage can be written into the transport's buffer writer
      // directly; other messages take the byte-array fallback below.
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The payload length must be set before the buffer writer is used. CalculateSize gives the
        // exact encoded length: a message holding only field 1 as a varint with value 5 encodes to
        // 2 bytes, one tag byte then one value byte.
        context.SetPayloadLength(message.CalculateSize());
        // Encodes the message straight into the buffer writer, with no intermediate array.
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Signals that the payload written through the buffer writer is finished.
        context.Complete();
        // Returning here keeps the fallback below from completing the same context a second time.
        return;
      }
      // Fallback for messages without buffer support: encodes to a new byte array and completes
      // the context with it in one step.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// Deserializer shared by every marshaller; the generic parameter ties the returned type to the
    /// parser each marshaller's lambda passes in.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      // The flag is cached per message type, so this check runs no reflection per call.
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        // Parses from a read-only sequence over the received payload, which may span several
        // segments, without first copying it into one array.
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      // Otherwise copies the payload into a newly allocated array and parses that, costing one
      // allocation the size of the payload per message.
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// Per-message-type cache: each closed generic type, such as the one for ConnectRequest, has
    /// its own static field, set once when that type is first used.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// True when T implements IBufferMessage; the reflection check runs once per T, and the
      /// deserialize helper reads the stored result on every call.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Returns the first service in the protobuf file descriptor exposed by LrApiReflection;
      // index 0 refers to LrAgent only while LrAgent is the first service declared in that file.
      get { return global::AlbeNex.LR.Api.Grpc.LrApiReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of LrAgent</summary>
    [grpc::BindServiceMethod(typeof(LrAgent), "BindService")]
    public abstract class LrAgentBase
    {
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task Connect(global::AlbeNex.LR.Api.Grpc.ConnectRequest request, grpc::IServerStreamWriter<global::AlbeNex.LR.Api.Grpc.ConnectResponse> responseStream, grpc::ServerCallContext context)
      {
        // Default Connect body: fails the call with StatusCode.Unimplemented and an empty detail.
        // An override writes ConnectResponse messages through responseStream, and the stream stays
        // open until the returned Task completes, so awaiting inside the override keeps the client
        // reading.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Disconnect the client.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.DisconnectResponse> Disconnect(global::AlbeNex.LR.Api.Grpc.DisconnectRequest request, grpc::ServerCallContext context)
      {
        // Unless overridden, Disconnect fails with Unimplemented. An override returns its response
        // through the Task; throwing an RpcException from it sends that exception's status to the
        // client instead of a response.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Stop any currently executing command.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.StopResponse> Stop(global::AlbeNex.LR.Api.Grpc.StopRequest request, grpc::ServerCallContext context)
      {
        // The thrown RpcException does not crash the server: the gRPC server turns it into the
        // call's status, so the caller of Stop sees StatusCode.Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Gets the current sensor position.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.GetPositionResponse> GetPosition(global::AlbeNex.LR.Api.Grpc.GetPositionRequest request, grpc::ServerCallContext context)
      {
        // Every virtual handler in this class has this same default, so a subclass overrides only
        // the calls it supports and the rest answer Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Move sensor to specified position.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.SetPositionResponse> SetPosition(global::AlbeNex.LR.Api.Grpc.SetPositionRequest request, grpc::ServerCallContext context)
      {
        // Default refuses SetPosition. The ServerCallContext passed alongside gives an override
        // the call's cancellation token and deadline, which a long-running override can watch to
        // end early.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Move sensor to a location relative to the current position.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.MoveIncrementResponse> MoveIncrement(global::AlbeNex.LR.Api.Grpc.MoveIncrementRequest request, grpc::ServerCallContext context)
      {
        // Unimplemented unless overridden; an override receives the MoveIncrementRequest already
        // parsed by its marshaller.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Focus the sensor.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.AutoFocusResponse> AutoFocus(global::AlbeNex.LR.Api.Grpc.AutoFocusRequest request, grpc::ServerCallContext context)
      {
        // Default for AutoFocus, answering Unimplemented with an empty detail string.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Measure a matte sphere.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereResponse> MeasureMatteSphere(global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereRequest request, grpc::ServerCallContext context)
      {
        // Default for MeasureMatteSphere; an override must return a MeasureMatteSphereResponse,
        // which is then encoded by that call's response marshaller.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Measure a trihedral target.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.MeasureTrihedralResponse> MeasureTrihedral(global::AlbeNex.LR.Api.Grpc.MeasureTrihedralRequest request, grpc::ServerCallContext context)
      {
        // Default for MeasureTrihedral, failing the call until a subclass supplies the
        // measurement.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Move sensor along a path.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task ScanPath(global::AlbeNex.LR.Api.Grpc.ScanPathRequest request, grpc::IServerStreamWriter<global::AlbeNex.LR.Api.Grpc.ScanPathResponse> responseStream, grpc::ServerCallContext context)
      {
        // Default for the streaming ScanPath throws before writing anything, so the client sees a
        // stream with no messages that ends with Unimplemented. An override may write any number
        // of responses, zero included, but must await each WriteAsync before starting the next,
        // since the writer accepts one pending write at a time.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Optimize path between geometry targets
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsResponse> OptimizeGeTargets(global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsRequest request, grpc::ServerCallContext context)
      {
        // Default for OptimizeGeTargets, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// MeasureGeTargets handler, streaming like ScanPath: an override writes
      /// MeasureGeTargetsResponse messages to responseStream, and the call ends when its Task
      /// completes or faults.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task MeasureGeTargets(global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsRequest request, grpc::IServerStreamWriter<global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsResponse> responseStream, grpc::ServerCallContext context)
      {
        // The default throws before any response is written, so the client receives only the
        // Unimplemented status.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Show the specified UI Element
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.ShowUiElementResponse> ShowUiElement(global::AlbeNex.LR.Api.Grpc.ShowUiElementRequest request, grpc::ServerCallContext context)
      {
        // Default for ShowUiElement, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Hide the specified UI Element
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.HideUiElementResponse> HideUiElement(global::AlbeNex.LR.Api.Grpc.HideUiElementRequest request, grpc::ServerCallContext context)
      {
        // Default for HideUiElement, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Check if the UI Element is currently shown
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.IsUiElementShownResponse> IsUiElementShown(global::AlbeNex.LR.Api.Grpc.IsUiElementShownRequest request, grpc::ServerCallContext context)
      {
        // Default for IsUiElementShown; without an override the client gets no answer value, only
        // the Unimplemented status.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Capture a frame of video
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameResponse> CaptureVideoFrame(global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameRequest request, grpc::ServerCallContext context)
      {
        // Default for CaptureVideoFrame, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Set the display format.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.SetDisplayFormatResponse> SetDisplayFormat(global::AlbeNex.LR.Api.Grpc.SetDisplayFormatRequest request, grpc::ServerCallContext context)
      {
        // Default for SetDisplayFormat, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Get the current user interaction mode.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeResponse> GetUserInteractionMode(global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeRequest request, grpc::ServerCallContext context)
      {
        // Default for GetUserInteractionMode, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Set the current user interaction mode.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeResponse> SetUserInteractionMode(global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeRequest request, grpc::ServerCallContext context)
      {
        // Default for SetUserInteractionMode; a subclass that overrides the get call without this
        // one serves reads but refuses writes.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Get settings values
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.GetSettingsResponse> GetSettings(global::AlbeNex.LR.Api.Grpc.GetSettingsRequest request, grpc::ServerCallContext context)
      {
        // Default for GetSettings, answering Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Set settings values
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::AlbeNex.LR.Api.Grpc.SetSettingsResponse> SetSettings(global::AlbeNex.LR.Api.Grpc.SetSettingsRequest request, grpc::ServerCallContext context)
      {
        // Default for SetSettings, the last handler; like the others it answers Unimplemented
        // until overridden.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public static grpc::ServerServiceDefinition BindService(LrAgentBase serviceImpl)
    {
      // Builds the service definition from all 21 descriptors, each paired with a delegate bound
      // to serviceImpl, so serviceImpl must not be null here, unlike in the binder overload.
      // Virtual dispatch picks the subclass overrides, one instance serves every call, and a
      // method left alone is still registered and answers Unimplemented.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_Connect, serviceImpl.Connect)
          .AddMethod(__Method_Disconnect, serviceImpl.Disconnect)
          .AddMethod(__Method_Stop, serviceImpl.Stop)
          .AddMethod(__Method_GetPosition, serviceImpl.GetPosition)
          .AddMethod(__Method_SetPosition, serviceImpl.SetPosition)
          .AddMethod(__Method_MoveIncrement, serviceImpl.MoveIncrement)
          .AddMethod(__Method_AutoFocus, serviceImpl.AutoFocus)
          .AddMethod(__Method_MeasureMatteSphere, serviceImpl.MeasureMatteSphere)
          .AddMethod(__Method_MeasureTrihedral, serviceImpl.MeasureTrihedral)
          .AddMethod(__Method_ScanPath, serviceImpl.ScanPath)
          .AddMethod(__Method_OptimizeGeTargets, serviceImpl.OptimizeGeTargets)
          .AddMethod(__Method_MeasureGeTargets, serviceImpl.MeasureGeTargets)
          .AddMethod(__Method_ShowUiElement, serviceImpl.ShowUiElement)
          .AddMethod(__Method_HideUiElement, serviceImpl.HideUiElement)
          .AddMethod(__Method_IsUiElementShown, serviceImpl.IsUiElementShown)
          .AddMethod(__Method_CaptureVideoFrame, serviceImpl.CaptureVideoFrame)
          .AddMethod(__Method_SetDisplayFormat, serviceImpl.SetDisplayFormat)
          .AddMethod(__Method_GetUserInteractionMode, serviceImpl.GetUserInteractionMode)
          .AddMethod(__Method_SetUserInteractionMode, serviceImpl.SetUserInteractionMode)
          .AddMethod(__Method_GetSettings, serviceImpl.GetSettings)
          .AddMethod(__Method_SetSettings, serviceImpl.SetSettings).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, LrAgentBase serviceImpl)
    {
      // A null serviceImpl registers Connect with a null handler, so the binder learns the method
      // with no code to run; otherwise the handler is wrapped in a ServerStreamingServerMethod
      // delegate, the kind that matches the descriptor's call type.
      serviceBinder.AddMethod(__Method_Connect, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::AlbeNex.LR.Api.Grpc.ConnectRequest, global::AlbeNex.LR.Api.Grpc.ConnectResponse>(serviceImpl.Connect));
      // Unary calls such as Disconnect are wrapped in UnaryServerMethod instead, with the same
      // null handling.
      serviceBinder.AddMethod(__Method_Disconnect, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.DisconnectRequest, global::AlbeNex.LR.Api.Grpc.DisconnectResponse>(serviceImpl.Disconnect));
      // Stop is bound the same way; each line repeats the null check, so every method gets either
      // a real handler or null.
      serviceBinder.AddMethod(__Method_Stop, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.StopRequest, global::AlbeNex.LR.Api.Grpc.StopResponse>(serviceImpl.Stop));
      // GetPosition bound as a unary handler.
      serviceBinder.AddMethod(__Method_GetPosition, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.GetPositionRequest, global::AlbeNex.LR.Api.Grpc.GetPositionResponse>(serviceImpl.GetPosition));
      // SetPosition bound as a unary handler.
      serviceBinder.AddMethod(__Method_SetPosition, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.SetPositionRequest, global::AlbeNex.LR.Api.Grpc.SetPositionResponse>(serviceImpl.SetPosition));
      // MoveIncrement bound as a unary handler.
      serviceBinder.AddMethod(__Method_MoveIncrement, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.MoveIncrementRequest, global::AlbeNex.LR.Api.Grpc.MoveIncrementResponse>(serviceImpl.MoveIncrement));
      // AutoFocus bound as a unary handler.
      serviceBinder.AddMethod(__Method_AutoFocus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.AutoFocusRequest, global::AlbeNex.LR.Api.Grpc.AutoFocusResponse>(serviceImpl.AutoFocus));
      // MeasureMatteSphere bound as a unary handler.
      serviceBinder.AddMethod(__Method_MeasureMatteSphere, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereRequest, global::AlbeNex.LR.Api.Grpc.MeasureMatteSphereResponse>(serviceImpl.MeasureMatteSphere));
      // MeasureTrihedral bound as a unary handler.
      serviceBinder.AddMethod(__Method_MeasureTrihedral, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.MeasureTrihedralRequest, global::AlbeNex.LR.Api.Grpc.MeasureTrihedralResponse>(serviceImpl.MeasureTrihedral));
      // ScanPath uses ServerStreamingServerMethod, matching its descriptor; a UnaryServerMethod
      // would not fit the handler's signature, which takes a response stream and returns a plain
      // Task.
      serviceBinder.AddMethod(__Method_ScanPath, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::AlbeNex.LR.Api.Grpc.ScanPathRequest, global::AlbeNex.LR.Api.Grpc.ScanPathResponse>(serviceImpl.ScanPath));
      // OptimizeGeTargets bound as a unary handler.
      serviceBinder.AddMethod(__Method_OptimizeGeTargets, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsRequest, global::AlbeNex.LR.Api.Grpc.OptimizeGeTargetsResponse>(serviceImpl.OptimizeGeTargets));
      // MeasureGeTargets, the last streaming call, again wrapped in ServerStreamingServerMethod.
      serviceBinder.AddMethod(__Method_MeasureGeTargets, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsRequest, global::AlbeNex.LR.Api.Grpc.MeasureGeTargetsResponse>(serviceImpl.MeasureGeTargets));
      // ShowUiElement bound as a unary handler.
      serviceBinder.AddMethod(__Method_ShowUiElement, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.ShowUiElementRequest, global::AlbeNex.LR.Api.Grpc.ShowUiElementResponse>(serviceImpl.ShowUiElement));
      // HideUiElement bound as a unary handler.
      serviceBinder.AddMethod(__Method_HideUiElement, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.HideUiElementRequest, global::AlbeNex.LR.Api.Grpc.HideUiElementResponse>(serviceImpl.HideUiElement));
      // IsUiElementShown bound as a unary handler.
      serviceBinder.AddMethod(__Method_IsUiElementShown, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.IsUiElementShownRequest, global::AlbeNex.LR.Api.Grpc.IsUiElementShownResponse>(serviceImpl.IsUiElementShown));
      // CaptureVideoFrame bound as a unary handler.
      serviceBinder.AddMethod(__Method_CaptureVideoFrame, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameRequest, global::AlbeNex.LR.Api.Grpc.CaptureVideoFrameResponse>(serviceImpl.CaptureVideoFrame));
      // SetDisplayFormat bound as a unary handler.
      serviceBinder.AddMethod(__Method_SetDisplayFormat, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.SetDisplayFormatRequest, global::AlbeNex.LR.Api.Grpc.SetDisplayFormatResponse>(serviceImpl.SetDisplayFormat));
      // GetUserInteractionMode bound as a unary handler.
      serviceBinder.AddMethod(__Method_GetUserInteractionMode, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeRequest, global::AlbeNex.LR.Api.Grpc.GetUserInteractionModeResponse>(serviceImpl.GetUserInteractionMode));
      // SetUserInteractionMode bound as a unary handler.
      serviceBinder.AddMethod(__Method_SetUserInteractionMode, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeRequest, global::AlbeNex.LR.Api.Grpc.SetUserInteractionModeResponse>(serviceImpl.SetUserInteractionMode));
      // GetSettings bound as a unary handler.
      serviceBinder.AddMethod(__Method_GetSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.GetSettingsRequest, global::AlbeNex.LR.Api.Grpc.GetSettingsResponse>(serviceImpl.GetSettings));
      // SetSettings is the last registration; a call added to the service needs a line here and
      // one in the builder overload above, or one binding path would lack it.
      serviceBinder.AddMethod(__Method_SetSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::AlbeNex.LR.Api.Grpc.SetSettingsRequest, global::AlbeNex.LR.Api.Grpc.SetSettingsResponse>(serviceImpl.SetSettings));
    }

  }
}
#endregion
