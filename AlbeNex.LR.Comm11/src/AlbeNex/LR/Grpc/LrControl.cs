#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace AlbeNex.LR.Grpc {

  /// <summary>Holder for reflection information generated from Protos/LrControl.proto</summary>
  internal static class LrControlReflection {

    #region Descriptor
    /// <summary>File descriptor for Protos/LrControl.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Touching this getter is enough to run the static constructor, so callers always see a
      // fully built descriptor. They never see null unless type initialization failed, and in that
      // case the access throws TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// This field is written once, in the static constructor, and only read afterwards through
    /// Descriptor. Because the CLR runs a static constructor exactly once and blocks other threads
    /// until it finishes, no locking is needed around this assignment or the reads that follow it.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// This is an explicit static constructor, so the type is not marked beforefieldinit. The
    /// runtime therefore runs it at the first access to any static member, not at some earlier
    /// point of its own choosing. Any exception thrown here, from malformed Base64 or from a
    /// descriptor that does not match the type table, leaves the class permanently unusable for the
    /// rest of the process.
    /// </summary>
    static LrControlReflection() {
      // The chunks are joined in order into one Base64 string and decoded into the raw bytes of a
      // serialized FileDescriptorProto. Convert.FromBase64String throws FormatException if a chunk
      // is dropped, reordered so that padding lands mid-string, or edited by hand. The bytes
      // define the message, field, enum and service layout that the type table below must mirror
      // entry for entry.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZQcm90b3MvTHJDb250cm9sLnByb3RvEhZOaWtvbk1ldHJvbG9neS5MUi5H",
            "cnBjIl0KEUNvbm5lY3Rpb25NZXNzYWdlEhAKCGhvc3RuYW1lGAEgASgJEhIK",
            "CmlwX2FkZHJlc3MYAiABKAkSEQoJdGltZXN0YW1wGAMgASgEEg8KB2NvdW50",
            "ZXIYBCABKAUi/wEKEVRyYWplY3RvcnlSZXF1ZXN0EjcKBnBvaW50cxgBIAMo",
            "CzInLk5pa29uTWV0cm9sb2d5LkxSLkdycGMuVHJhamVjdG9yeVBvaW50Eg0K",
            "BWZsYWdzGAIgAygJEjwKDmdlb21ldHJ5X2hpbnRzGAQgAygLMiQuTmlrb25N",
            "ZXRyb2xvZ3kuTFIuR3JwYy5HZW9tZXRyeUhpbnQSSAoRc25hcHNob3Rfc2V0",
            "dGluZ3MYBSABKAsyKC5OaWtvbk1ldHJvbG9neS5MUi5HcnBjLlNuYXBzaG90",
            "U2V0dGluZ3NIAIgBAUIUChJfc25hcHNob3Rfc2V0dGluZ3NKBAgDEAQiIQoO",
            "Q29tbWFuZFJlcXVlc3QSDwoHY29tbWFuZBgBIAEoCSI/Cg9Db21tYW5kUmVz",
            "cG9uc2USEAoIcmVzcG9uc2UYASABKAkSGgoSZXhlY3V0aW9uX2R1cmF0aW9u",
            "GAIgASgBIjcKHFN0cmVhbUN1cnJlbnRQb3NpdGlvblJlcXVlc3QSFwoPcmVw",
            "bHlfcGVyaW9kX21zGAEgASgNIjIKF1N0cmVhbUN1cnJlbnRQbWFSZXF1ZXN0",
            "EhcKD3JlcGx5X3BlcmlvZF9tcxgBIAEoDSI0ChlTdHJlYW1IZWFsdGhTdGF0",
            "dXNSZXF1ZXN0EhcKD3JlcGx5X3BlcmlvZF9tcxgBIAEoDSIzChhTdHJlYW1F",
            "bnZpcm9ubWVudFJlcXVlc3QSFwoPcmVwbHlfcGVyaW9kX21zGAEgASgNIjEK",
            "FlN0cmVhbVRlbGVtZXRyeVJlcXVlc3QSFwoPcmVxdWVzdGVkX25vZGVzGAEg",
            "AygJIrUBCg5UcmFqZWN0b3J5RGF0YRIRCgl0aW1lc3RhbXAYASABKAQSCgoC",
            "YXoYAiADKBESCgoCZWwYAyADKBESDQoFcmFuZ2UYBCADKA0SDwoHcXVhbGl0",
            "eRgFIAMoDRINCgVpbmRleBgGIAMoERIQCgh2ZWxvY2l0eRgHIAMoERI3Cglz",
            "bmFwc2hvdHMYCCADKAsyJC5OaWtvbk1ldHJvbG9neS5MUi5HcnBjLlNuYXBz",
            "aG90RGF0YSJPCg9UcmFqZWN0b3J5UG9pbnQSCgoCYXoYASABKAESCgoCZWwY",
            "AiABKAESDQoFcmFuZ2UYAyABKAESFQoNcG9pbnRfc3BhY2luZxgEIAEoASK6",
            "AQoMR2VvbWV0cnlIaW50EhEKCWdlb21fdHlwZRgBIAEoCRJACgZ2YWx1ZXMY",
            "AiADKAsyMC5OaWtvbk1ldHJvbG9neS5MUi5HcnBjLkdlb21ldHJ5SGludC5W",
            "YWx1ZXNFbnRyeRITCgtzdGFydF9pbmRleBgDIAEoBRIRCgllbmRfaW5kZXgY",
            "BCABKAUaLQoLVmFsdWVzRW50cnkSCwoDa2V5GAEgASgJEg0KBXZhbHVlGAIg",
            "ASgBOgI4ASIOCgxFbXB0eU1lc3NhZ2UiMQoIUG9zaXRpb24SCgoCYXoYASAB",
            "KAESCgoCZWwYAiABKAESDQoFcmFuZ2UYAyABKAEilgEKD0N1cnJlbnRQb3Np",
            "dGlvbhIRCgl0aW1lc3RhbXAYASABKAQSCgoCYXoYAiABKBESCgoCZWwYAyAB",
            "KBESDQoFcmFuZ2UYBCABKA0SDwoHcXVhbGl0eRgFIAEoDRIQCgh2ZWxvY2l0",
            "eRgGIAEoERITCgtmb2N1c19zdGFnZRgHIAEoERIRCglzY2FuX2ZsYWcYCCAB",
            "KAgiTAoKQ3VycmVudFBtYRIRCgl0aW1lc3RhbXAYASABKAQSCgoCYXoYAiAB",
            "KBESCgoCZWwYAyABKBESEwoLZm9jdXNfc3RhZ2UYBCABKBEiMwoNUG9zaXRp",
            "b25EZWx0YRIQCghkZWx0YV9hehgBIAEoARIQCghkZWx0YV9lbBgCIAEoASKl",
            "AQoWSGVhbHRoQ29kZURlc2NyaXB0aW9ucxJWCgxkZXNjcmlwdGlvbnMYASAD",
            "KAsyQC5OaWtvbk1ldHJvbG9neS5MUi5HcnBjLkhlYWx0aENvZGVEZXNjcmlw",
            "dGlvbnMuRGVzY3JpcHRpb25zRW50cnkaMwoRRGVzY3JpcHRpb25zRW50cnkS",
            "CwoDa2V5GAEgASgNEg0KBXZhbHVlGAIgASgJOgI4ASImCg5IZWFsdGhDb2Rl",
            "RGF0YRIUCgxhY3RpdmVfY29kZXMYASADKA0iiAEKD0Vudmlyb25tZW50RGF0",
            "YRJFCgdlbnRyaWVzGAEgAygLMjQuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5F",
            "bnZpcm9ubWVudERhdGEuRW50cmllc0VudHJ5Gi4KDEVudHJpZXNFbnRyeRIL",
            "CgNrZXkYASABKAkSDQoFdmFsdWUYAiABKAE6AjgBIr8BCg1UZWxlbWV0cnlE",
            "YXRhEhEKCW5vZGVfbmFtZRgBIAEoCRJDCgdlbnRyaWVzGAIgAygLMjIuTmlr",
            "b25NZXRyb2xvZ3kuTFIuR3JwYy5UZWxlbWV0cnlEYXRhLkVudHJpZXNFbnRy",
            "eRpWCgxFbnRyaWVzRW50cnkSCwoDa2V5GAEgASgJEjUKBXZhbHVlGAIgASgL",
            "MiYuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5UZWxlbWV0cnlFbnRyeToCOAEi",
            "wQEKDlRlbGVtZXRyeUVudHJ5EhQKCnN0cmluZ192YWwYASABKAlIABJICgtk",
            "b3VibGVzX3ZhbBgCIAEoCzIxLk5pa29uTWV0cm9sb2d5LkxSLkdycGMuVGVs",
            "ZW1ldHJ5RG91YmxlQXJyYXlFbnRyeUgAEkYKCmZsb2F0c192YWwYAyABKAsy",
            "MC5OaWtvbk1ldHJvbG9neS5MUi5HcnBjLlRlbGVtZXRyeUZsb2F0QXJyYXlF",
            "bnRyeUgAQgcKBXZhbHVlIioKGVRlbGVtZXRyeURvdWJsZUFycmF5RW50cnkS",
            "DQoFYXJyYXkYASADKAEiKQoYVGVsZW1ldHJ5RmxvYXRBcnJheUVudHJ5Eg0K",
            "BWFycmF5GAEgAygCIncKEFNuYXBzaG90U2V0dGluZ3MSCwoDcmF3GAEgASgI",
            "EhMKC2Nyb3BfZmFjdG9yGAIgASgCEkEKDGltYWdlX2Zvcm1hdBgDIAEoDjIr",
            "Lk5pa29uTWV0cm9sb2d5LkxSLkdycGMuU25hcHNob3RJbWFnZUZvcm1hdCLp",
            "AQoMU25hcHNob3REYXRhEhEKCXRpbWVzdGFtcBgBIAEoBBIYChB0cmFqZWN0",
            "b3J5X2luZGV4GAIgASgFEg8KB3N1Y2Nlc3MYAyABKAgSFQoNZXJyb3JfbWVz",
            "c2FnZRgEIAEoCRISCgppbWFnZV9kYXRhGAUgASgMEg0KBXdpZHRoGAYgASgN",
            "Eg4KBmhlaWdodBgHIAEoDRIOCgZzdHJpZGUYCCABKA0SQQoMaW1hZ2VfZm9y",
            "bWF0GAkgASgOMisuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5TbmFwc2hvdElt",
            "YWdlRm9ybWF0KpkBChNTbmFwc2hvdEltYWdlRm9ybWF0EiUKIVNOQVBTSE9U",
            "X0lNQUdFX0ZPUk1BVF9VTlNQRUNJRklFRBAAEh0KGVNOQVBTSE9UX0lNQUdF",
            "X0ZPUk1BVF9SR0IQARIdChlTTkFQU0hPVF9JTUFHRV9GT1JNQVRfQkdSEAIS",
            "HQoZU05BUFNIT1RfSU1BR0VfRk9STUFUX0pQRxADMqkKCglMckNvbnRyb2wS",
            "dwoZU3RyZWFtQ29ubmVjdGlvbktlZXBBbGl2ZRIpLk5pa29uTWV0cm9sb2d5",
            "LkxSLkdycGMuQ29ubmVjdGlvbk1lc3NhZ2UaKS5OaWtvbk1ldHJvbG9neS5M",
            "Ui5HcnBjLkNvbm5lY3Rpb25NZXNzYWdlIgAoATABEmoKEUV4ZWN1dGVUcmFq",
            "ZWN0b3J5EikuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5UcmFqZWN0b3J5UmVx",
            "dWVzdBomLk5pa29uTWV0cm9sb2d5LkxSLkdycGMuVHJhamVjdG9yeURhdGEi",
            "ADABEmMKDkV4ZWN1dGVDb21tYW5kEiYuTmlrb25NZXRyb2xvZ3kuTFIuR3Jw",
            "Yy5Db21tYW5kUmVxdWVzdBonLk5pa29uTWV0cm9sb2d5LkxSLkdycGMuQ29t",
            "bWFuZFJlc3BvbnNlIgASegoVU3RyZWFtQ3VycmVudFBvc2l0aW9uEjQuTmlr",
            "b25NZXRyb2xvZ3kuTFIuR3JwYy5TdHJlYW1DdXJyZW50UG9zaXRpb25SZXF1",
            "ZXN0GicuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5DdXJyZW50UG9zaXRpb24i",
            "ADABEmsKEFN0cmVhbUN1cnJlbnRQbWESLy5OaWtvbk1ldHJvbG9neS5MUi5H",
            "cnBjLlN0cmVhbUN1cnJlbnRQbWFSZXF1ZXN0GiIuTmlrb25NZXRyb2xvZ3ku",
            "TFIuR3JwYy5DdXJyZW50UG1hIgAwARJXCgtTZXRQb3NpdGlvbhIgLk5pa29u",
            "TWV0cm9sb2d5LkxSLkdycGMuUG9zaXRpb24aJC5OaWtvbk1ldHJvbG9neS5M",
            "Ui5HcnBjLkVtcHR5TWVzc2FnZSIAEmEKEFNldFBvc2l0aW9uRGVsdGESJS5O",
            "aWtvbk1ldHJvbG9neS5MUi5HcnBjLlBvc2l0aW9uRGVsdGEaJC5OaWtvbk1l",
            "dHJvbG9neS5MUi5HcnBjLkVtcHR5TWVzc2FnZSIAEnMKGUdldEhlYWx0aENv",
            "ZGVEZXNjcmlwdGlvbnMSJC5OaWtvbk1ldHJvbG9neS5MUi5HcnBjLkVtcHR5",
            "TWVzc2FnZRouLk5pa29uTWV0cm9sb2d5LkxSLkdycGMuSGVhbHRoQ29kZURl",
            "c2NyaXB0aW9ucyIAEnMKElN0cmVhbUhlYWx0aFN0YXR1cxIxLk5pa29uTWV0",
            "cm9sb2d5LkxSLkdycGMuU3RyZWFtSGVhbHRoU3RhdHVzUmVxdWVzdBomLk5p",
            "a29uTWV0cm9sb2d5LkxSLkdycGMuSGVhbHRoQ29kZURhdGEiADABEnIKEVN0",
            "cmVhbUVudmlyb25tZW50EjAuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5TdHJl",
            "YW1FbnZpcm9ubWVudFJlcXVlc3QaJy5OaWtvbk1ldHJvbG9neS5MUi5HcnBj",
            "LkVudmlyb25tZW50RGF0YSIAMAESYQoOR2V0RW52aXJvbm1lbnQSJC5OaWtv",
            "bk1ldHJvbG9neS5MUi5HcnBjLkVtcHR5TWVzc2FnZRonLk5pa29uTWV0cm9s",
            "b2d5LkxSLkdycGMuRW52aXJvbm1lbnREYXRhIgASbAoPU3RyZWFtVGVsZW1l",
            "dHJ5Ei4uTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5TdHJlYW1UZWxlbWV0cnlS",
            "ZXF1ZXN0GiUuTmlrb25NZXRyb2xvZ3kuTFIuR3JwYy5UZWxlbWV0cnlEYXRh",
            "IgAwAWIGcHJvdG8z"));
      // The empty dependency array means the descriptor is resolved with no imported proto files.
      // The message entries are matched by position to the messages declared in the bytes, and
      // each name list is matched by position to that message's fields. A mismatch in count or
      // order makes FromGeneratedCode throw or bind properties to the wrong fields. The second
      // list names oneofs: SnapshotSettings for TrajectoryRequest and Value for TelemetryEntry.
      // The single null nested entry on GeometryHint, HealthCodeDescriptions, EnvironmentData and
      // TelemetryData is the map-entry type behind each map field, which has no C# class.
      // EmptyMessage passes null for its field names because it declares no fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::AlbeNex.LR.Grpc.SnapshotImageFormat), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.ConnectionMessage), global::AlbeNex.LR.Grpc.ConnectionMessage.Parser, new[]{ "Hostname", "IpAddress", "Timestamp", "Counter" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TrajectoryRequest), global::AlbeNex.LR.Grpc.TrajectoryRequest.Parser, new[]{ "Points", "Flags", "GeometryHints", "SnapshotSettings" }, new[]{ "SnapshotSettings" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.CommandRequest), global::AlbeNex.LR.Grpc.CommandRequest.Parser, new[]{ "Command" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.CommandResponse), global::AlbeNex.LR.Grpc.CommandResponse.Parser, new[]{ "Response", "ExecutionDuration" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.StreamCurrentPositionRequest), global::AlbeNex.LR.Grpc.StreamCurrentPositionRequest.Parser, new[]{ "ReplyPeriodMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.StreamCurrentPmaRequest), global::AlbeNex.LR.Grpc.StreamCurrentPmaRequest.Parser, new[]{ "ReplyPeriodMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.StreamHealthStatusRequest), global::AlbeNex.LR.Grpc.StreamHealthStatusRequest.Parser, new[]{ "ReplyPeriodMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.StreamEnvironmentRequest), global::AlbeNex.LR.Grpc.StreamEnvironmentRequest.Parser, new[]{ "ReplyPeriodMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.StreamTelemetryRequest), global::AlbeNex.LR.Grpc.StreamTelemetryRequest.Parser, new[]{ "RequestedNodes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TrajectoryData), global::AlbeNex.LR.Grpc.TrajectoryData.Parser, new[]{ "Timestamp", "Az", "El", "Range", "Quality", "Index", "Velocity", "Snapshots" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TrajectoryPoint), global::AlbeNex.LR.Grpc.TrajectoryPoint.Parser, new[]{ "Az", "El", "Range", "PointSpacing" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.GeometryHint), global::AlbeNex.LR.Grpc.GeometryHint.Parser, new[]{ "GeomType", "Values", "StartIndex", "EndIndex" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.EmptyMessage), global::AlbeNex.LR.Grpc.EmptyMessage.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.Position), global::AlbeNex.LR.Grpc.Position.Parser, new[]{ "Az", "El", "Range" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.CurrentPosition), global::AlbeNex.LR.Grpc.CurrentPosition.Parser, new[]{ "Timestamp", "Az", "El", "Range", "Quality", "Velocity", "FocusStage", "ScanFlag" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.CurrentPma), global::AlbeNex.LR.Grpc.CurrentPma.Parser, new[]{ "Timestamp", "Az", "El", "FocusStage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.PositionDelta), global::AlbeNex.LR.Grpc.PositionDelta.Parser, new[]{ "DeltaAz", "DeltaEl" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.HealthCodeDescriptions), global::AlbeNex.LR.Grpc.HealthCodeDescriptions.Parser, new[]{ "Descriptions" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.HealthCodeData), global::AlbeNex.LR.Grpc.HealthCodeData.Parser, new[]{ "ActiveCodes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.EnvironmentData), global::AlbeNex.LR.Grpc.EnvironmentData.Parser, new[]{ "Entries" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TelemetryData), global::AlbeNex.LR.Grpc.TelemetryData.Parser, new[]{ "NodeName", "Entries" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TelemetryEntry), global::AlbeNex.LR.Grpc.TelemetryEntry.Parser, new[]{ "StringVal", "DoublesVal", "FloatsVal" }, new[]{ "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TelemetryDoubleArrayEntry), global::AlbeNex.LR.Grpc.TelemetryDoubleArrayEntry.Parser, new[]{ "Array" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.TelemetryFloatArrayEntry), global::AlbeNex.LR.Grpc.TelemetryFloatArrayEntry.Parser, new[]{ "Array" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.SnapshotSettings), global::AlbeNex.LR.Grpc.SnapshotSettings.Parser, new[]{ "Raw", "CropFactor", "ImageFormat" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.Grpc.SnapshotData), global::AlbeNex.LR.Grpc.SnapshotData.Parser, new[]{ "Timestamp", "TrajectoryIndex", "Success", "ErrorMessage", "ImageData", "Width", "Height", "Stride", "ImageFormat" }, null, null, null, null)
          }));
    }
    #endregion
  }
  #region Enums
  /// <summary>
  ///*************************************************
  /// Enumerations
  /// *************************************************
  /// </summary>
  public enum SnapshotImageFormat {
    /// <summary>
    /// Zero is the proto3 default, so any field of this enum type that was never set, or was sent
    /// as zero, reads back as Unspecified. The OriginalName attribute keeps the schema spelling,
    /// and JSON formatting and parsing use that spelling rather than the C# member name.
    /// </summary>
    [pbr::OriginalName("SNAPSHOT_IMAGE_FORMAT_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// The number 1, not the name, is what is written on the wire, so changing it breaks
    /// compatibility with any peer built from the same schema.
    /// </summary>
    [pbr::OriginalName("SNAPSHOT_IMAGE_FORMAT_RGB")] Rgb = 1,
    /// <summary>
    /// The value 2 is fixed by the schema. An incoming number with no matching member is still kept
    /// as the raw integer cast to this enum, so a switch over these members should expect unlisted
    /// values.
    /// </summary>
    [pbr::OriginalName("SNAPSHOT_IMAGE_FORMAT_BGR")] Bgr = 2,
    /// <summary>
    /// Jpg is the highest value, at 3. Adding a member means giving it a new number rather than
    /// reusing one of 0 to 3, because reusing a number would make older peers read it as a
    /// different format.
    /// </summary>
    [pbr::OriginalName("SNAPSHOT_IMAGE_FORMAT_JPG")] Jpg = 3,
  }

  #endregion
}

#endregion Designer generated code
