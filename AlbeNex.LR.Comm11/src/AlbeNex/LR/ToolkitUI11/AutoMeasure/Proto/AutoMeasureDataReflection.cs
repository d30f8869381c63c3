#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto {

  /// <summary>Holder for reflection information generated from Protos/AutoMeasureData.proto</summary>
  internal static class AutoMeasureDataReflection {

    #region Descriptor
    /// <summary>File descriptor for Protos/AutoMeasureData.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The field is returned as is. The C# runtime runs the static constructor before the first
      // access to any static member, so callers never see the field before it is assigned. If that
      // constructor threw, this access and every later one throws TypeInitializationException
      // instead of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// The static constructor is the only place in this class that writes this field, and it writes
    /// it exactly once. From then on every caller shares the same descriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once per application domain and holds other threads until it
    /// completes, so concurrent first callers do not build two descriptors. All the work happens
    /// here, so the first touch of Descriptor pays the full decoding and linking cost and later
    /// touches cost nothing.
    /// </summary>
    static AutoMeasureDataReflection() {
      // The Base64 text is split across many literals only to keep lines short. string.Concat
      // joins them before decoding, so the split points carry no meaning. Convert.FromBase64String
      // throws FormatException on a malformed string, which would make the whole class fail to
      // initialize. The decoded bytes must form a valid serialized FileDescriptorProto that agrees
      // with the type list passed below. Editing any single literal by hand breaks that agreement
      // even if the Base64 stays well formed.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChxQcm90b3MvQXV0b01lYXN1cmVEYXRhLnByb3RvEi9OaWtvbk1ldHJvbG9n",
            "eS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90bxoWUHJvdG9zL3Rp",
            "bWVzdGFtcC5wcm90byLUBAoEUGxhbhIMCgROYW1lGAEgASgJEkgKB1Rhcmdl",
            "dHMYAiADKAsyNy5OaWtvbk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRv",
            "TWVhc3VyZS5Qcm90by5UYXJnZXQSVgoSVHJpaGVkcmFsVHJhbnNmb3JtGAMg",
            "ASgLMjouTmlrb25NZXRyb2xvZ3kuTFIuVG9vbGtpdFVJMTEuQXV0b01lYXN1",
            "cmUuUHJvdG8uVHJhbnNmb3JtElMKD0FjdGl2ZVRyYW5zZm9ybRgEIAEoCzI6",
            "Lk5pa29uTWV0cm9sb2d5LkxSLlRvb2xraXRVSTExLkF1dG9NZWFzdXJlLlBy",
            "b3RvLlRyYW5zZm9ybRIYChBDdXJyZW50SXRlcmF0aW9uGAUgASgNEhMKC0Vs",
            "YXBzZWRUaW1lGAYgASgBElgKC1ByZWZlcmVuY2VzGAcgASgLMkMuTmlrb25N",
            "ZXRyb2xvZ3kuTFIuVG9vbGtpdFVJMTEuQXV0b01lYXN1cmUuUHJvdG8uRGlz",
            "cGxheVByZWZlcmVuY2VzElUKDVN0b3BDb25kaXRpb24YCCABKAsyPi5OaWtv",
            "bk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5T",
            "dG9wQ29uZGl0aW9uElMKDUltdUxvZ0VudHJpZXMYCSADKAsyPC5OaWtvbk1l",
            "dHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5JbXVM",
            "b2dFbnRyeRISCgpTeXN0ZW1OYW1lGAogASgJIpIBCg1TdG9wQ29uZGl0aW9u",
            "ElAKBE1vZGUYASABKA4yQi5OaWtvbk1ldHJvbG9neS5MUi5Ub29sa2l0VUkx",
            "MS5BdXRvTWVhc3VyZS5Qcm90by5TdG9wQ29uZGl0aW9uTW9kZRIWCg5JdGVy",
            "YXRpb25Db3VudBgCIAEoDRIXCg9EdXJhdGlvblNlY29uZHMYAyABKAEi7wEK",
            "C0ltdUxvZ0VudHJ5EigKBFRpbWUYASABKAsyGi5nb29nbGUucHJvdG9idWYu",
            "VGltZXN0YW1wElMKCUV2ZW50VHlwZRgCIAEoDjJALk5pa29uTWV0cm9sb2d5",
            "LkxSLlRvb2xraXRVSTExLkF1dG9NZWFzdXJlLlByb3RvLkltdUxvZ0V2ZW50",
            "VHlwZRIfChdMaW5lYXJBY2NlbGVyYXRpb25YTXBzMhgDIAEoARIfChdMaW5l",
            "YXJBY2NlbGVyYXRpb25ZTXBzMhgEIAEoARIfChdMaW5lYXJBY2NlbGVyYXRp",
            "b25aTXBzMhgFIAEoASJHChJEaXNwbGF5UHJlZmVyZW5jZXMSEwoLWEF4aXNJ",
            "c1RpbWUYASABKAgSHAoUWVNlY29uZGFyeUF4aXNTZXJpZXMYAiADKAkilQQK",
            "BlRhcmdldBIMCgROYW1lGAEgASgJEhEKCUlzRW5hYmxlZBgCIAEoCBIgChhN",
            "ZWFzdXJlRXZlcnlOdGhJdGVyYXRpb24YAyABKAUSHAoUTWVhc3VyZW1lbnRG",
            "cmVxdWVuY3kYBCABKAESUAoCVGIYBSABKAsyQi5OaWtvbk1ldHJvbG9neS5M",
            "Ui5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5Ub29saW5nQmFsbFRh",
            "cmdldEgAEk0KAkZ0GAYgASgLMj8uTmlrb25NZXRyb2xvZ3kuTFIuVG9vbGtp",
            "dFVJMTEuQXV0b01lYXN1cmUuUHJvdG8uRmxpcFRlc3RUYXJnZXRIABJNCgJT",
            "dBgHIAEoCzI/Lk5pa29uTWV0cm9sb2d5LkxSLlRvb2xraXRVSTExLkF1dG9N",
            "ZWFzdXJlLlByb3RvLlNlbGZUZXN0VGFyZ2V0SAASVQoCVG0YCCABKAsyRy5O",
            "aWtvbk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90",
            "by5UcmFqZWN0b3J5TW90aW9uVGFyZ2V0SAASTQoCU2IYCSABKAsyPy5OaWtv",
            "bk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5T",
            "Y2FsZUJhclRhcmdldEgAEgoKAklkGAogASgJQggKBkRldGFpbCLIAQoRVG9v",
            "bGluZ0JhbGxUYXJnZXQSEAoIRGlhbWV0ZXIYASABKAESTAoITG9jYXRpb24Y",
            "AiABKAsyOi5OaWtvbk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVh",
            "c3VyZS5Qcm90by5BekVsUmFuZ2USUwoHUmVzdWx0cxgDIAMoCzJCLk5pa29u",
            "TWV0cm9sb2d5LkxSLlRvb2xraXRVSTExLkF1dG9NZWFzdXJlLlByb3RvLlRv",
            "b2xpbmdCYWxsUmVzdWx0IsIBCg5GbGlwVGVzdFRhcmdldBIQCghEaWFtZXRl",
            "chgBIAEoARJMCghMb2NhdGlvbhgCIAEoCzI6Lk5pa29uTWV0cm9sb2d5LkxS",
            "LlRvb2xraXRVSTExLkF1dG9NZWFzdXJlLlByb3RvLkF6RWxSYW5nZRJQCgdS",
            "ZXN1bHRzGAMgAygLMj8uTmlrb25NZXRyb2xvZ3kuTFIuVG9vbGtpdFVJMTEu",
            "QXV0b01lYXN1cmUuUHJvdG8uRmxpcFRlc3RSZXN1bHQiYgoOU2VsZlRlc3RU",
            "YXJnZXQSUAoHUmVzdWx0cxgBIAMoCzI/Lk5pa29uTWV0cm9sb2d5LkxSLlRv",
            "b2xraXRVSTExLkF1dG9NZWFzdXJlLlByb3RvLlNlbGZUZXN0UmVzdWx0IskB",
            "ChZUcmFqZWN0b3J5TW90aW9uVGFyZ2V0ElUKClNjYW5Qb2ludHMYASADKAsy",
            "QS5OaWtvbk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Q",
            "cm90by5BekVsUmFuZ2VTcGFjaW5nElgKB1Jlc3VsdHMYAiADKAsyRy5OaWtv",
            "bk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5U",
            "cmFqZWN0b3J5TW90aW9uUmVzdWx0IqcBCg5TY2FsZUJhclRhcmdldBILCgNU",
            "YjEYASABKAkSCwoDVGIyGAIgASgJElAKB1Jlc3VsdHMYAyADKAsyPy5OaWtv",
            "bk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5T",
            "Y2FsZUJhclJlc3VsdBISCgpJc0Fic29sdXRlGAYgASgIEhUKDU5vbWluYWxM",
            "ZW5ndGgYByABKAEisAEKC0Vudmlyb25tZW50EhAKCEhlYWRUZW1wGAEgASgB",
            "Eg8KB0FpclRlbXAYAiABKAESEwoLQWlyUHJlc3N1cmUYAyABKAESEAoISHVt",
            "aWRpdHkYBCABKAESEQoJRmliZXJUZW1wGAUgASgBEhUKDUlvYUJvdHRvbVRl",
            "bXAYBiABKAESFQoNTHJtTW9kdWxlVGVtcBgHIAEoARIWCg5Mcm1UZWNCYXNl",
            "VGVtcBgIIAEoASIyCglBekVsUmFuZ2USCgoCQXoYASABKAESCgoCRWwYAiAB",
            "KAESDQoFUmFuZ2UYAyABKAEiSgoQQXpFbFJhbmdlUXVhbGl0eRIKCgJBehgB",
            "IAEoARIKCgJFbBgCIAEoARINCgVSYW5nZRgDIAEoARIPCgdRdWFsaXR5GAQg",
            "ASgBIk8KEEF6RWxSYW5nZVNwYWNpbmcSCgoCQXoYASABKAESCgoCRWwYAiAB",
            "KAESDQoFUmFuZ2UYAyABKAESFAoMUG9pbnRTcGFjaW5nGAQgASgBIskBCglU",
            "cmFuc2Zvcm0SDwoHSXNWYWxpZBgBIAEoCBISCgpJc0lkZW50aXR5GAIgASgI",
            "EgsKA1IxMRgDIAEoARILCgNSMTIYBCABKAESCwoDUjEzGAUgASgBEgsKA1Iy",
            "MRgGIAEoARILCgNSMjIYByABKAESCwoDUjIzGAggASgBEgsKA1IzMRgJIAEo",
            "ARILCgNSMzIYCiABKAESCwoDUjMzGAsgASgBEgoKAlR4GAwgASgBEgoKAlR5",
            "GA0gASgBEgoKAlR6GA4gASgBIpgCChFUb29saW5nQmFsbFJlc3VsdBIPCgdT",
            "dWNjZXNzGAEgASgIEg0KBUVycm9yGAIgASgJEhEKCUl0ZXJhdGlvbhgDIAEo",
            "DRIoCgRUaW1lGAQgASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBJJ",
            "CgNFbnYYBSABKAsyPC5OaWtvbk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5B",
            "dXRvTWVhc3VyZS5Qcm90by5FbnZpcm9ubWVudBJbChBNZWFzdXJlZExvY2F0",
            "aW9uGAYgASgLMkEuTmlrb25NZXRyb2xvZ3kuTFIuVG9vbGtpdFVJMTEuQXV0",
            "b01lYXN1cmUuUHJvdG8uQXpFbFJhbmdlUXVhbGl0eSL2AgoORmxpcFRlc3RS",
            "ZXN1bHQSDwoHU3VjY2VzcxgBIAEoCBINCgVFcnJvchgCIAEoCRIRCglJdGVy",
            "YXRpb24YAyABKA0SKAoEVGltZRgEIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5U",
            "aW1lc3RhbXASSQoDRW52GAUgASgLMjwuTmlrb25NZXRyb2xvZ3kuTFIuVG9v",
            "bGtpdFVJMTEuQXV0b01lYXN1cmUuUHJvdG8uRW52aXJvbm1lbnQSXQoSTWVh",
            "c3VyZWRMb2NhdGlvbkZzGAYgASgLMkEuTmlrb25NZXRyb2xvZ3kuTFIuVG9v",
            "bGtpdFVJMTEuQXV0b01lYXN1cmUuUHJvdG8uQXpFbFJhbmdlUXVhbGl0eRJd",
            "ChJNZWFzdXJlZExvY2F0aW9uQnMYByABKAsyQS5OaWtvbk1ldHJvbG9neS5M",
            "Ui5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5BekVsUmFuZ2VRdWFs",
            "aXR5ItYCCg5TZWxmVGVzdFJlc3VsdBIPCgdTdWNjZXNzGAEgASgIEg0KBUVy",
            "cm9yGAIgASgJEhEKCUl0ZXJhdGlvbhgDIAEoDRIoCgRUaW1lGAQgASgLMhou",
            "Z29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBJJCgNFbnYYBiABKAsyPC5OaWtv",
            "bk1ldHJvbG9neS5MUi5Ub29sa2l0VUkxMS5BdXRvTWVhc3VyZS5Qcm90by5F",
            "bnZpcm9ubWVudBIUCgxNaXJyb3JPZmZzZXQYByABKAESGgoSTWlycm9yT2Zm",
            "c2V0U3ByZWFkGAggASgBEhoKEk1pcnJvck9mZnNldFN0ZERldhgJIAEoARIT",
            "CgtNZWFuUXVhbGl0eRgKIAEoARIRCglOdW1Qb2ludHMYCyABKA0SJgoeTnVt",
            "UG9pbnRzQWJvdmVRdWFsaXR5VGhyZXNob2xkGAwgASgNIuUBChZUcmFqZWN0",
            "b3J5TW90aW9uUmVzdWx0Eg8KB1N1Y2Nlc3MYASABKAgSDQoFRXJyb3IYAiAB",
            "KAkSEQoJSXRlcmF0aW9uGAMgASgNEigKBFRpbWUYBCABKAsyGi5nb29nbGUu",
            "cHJvdG9idWYuVGltZXN0YW1wEkkKA0VudhgFIAEoCzI8Lk5pa29uTWV0cm9s",
            "b2d5LkxSLlRvb2xraXRVSTExLkF1dG9NZWFzdXJlLlByb3RvLkVudmlyb25t",
            "ZW50EhAKCER1cmF0aW9uGAYgASgBEhEKCU51bVBvaW50cxgHIAEoBSLKAQoO",
            "U2NhbGVCYXJSZXN1bHQSDwoHU3VjY2VzcxgBIAEoCBINCgVFcnJvchgCIAEo",
            "CRIRCglJdGVyYXRpb24YAyABKA0SKAoEVGltZRgEIAEoCzIaLmdvb2dsZS5w",
            "cm90b2J1Zi5UaW1lc3RhbXASSQoDRW52GAUgASgLMjwuTmlrb25NZXRyb2xv",
            "Z3kuTFIuVG9vbGtpdFVJMTEuQXV0b01lYXN1cmUuUHJvdG8uRW52aXJvbm1l",
            "bnQSEAoIRGlzdGFuY2UYBiABKAEqQwoRU3RvcENvbmRpdGlvbk1vZGUSDAoI",
            "VXNlclN0b3AQABISCg5JdGVyYXRpb25Db3VudBABEgwKCER1cmF0aW9uEAIq",
            "ZAoPSW11TG9nRXZlbnRUeXBlEh4KGkltdUxvZ0V2ZW50VHlwZVVuc3BlY2lm",
            "aWVkEAASGAoUSW11TG9nRXZlbnRUeXBlU3RhcnQQARIXChNJbXVMb2dFdmVu",
            "dFR5cGVTdG9wEAJCMqoCL05pa29uTWV0cm9sb2d5LkxSLlRvb2xraXRVSTEx",
            "LkF1dG9NZWFzdXJlLlByb3RvYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.StopConditionMode), typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ImuLogEventType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Plan), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Plan.Parser, new[]{ "Name", "Targets", "TrihedralTransform", "ActiveTransform", "CurrentIteration", "ElapsedTime", "Preferences", "StopCondition", "ImuLogEntries", "SystemName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.StopCondition), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.StopCondition.Parser, new[]{ "Mode", "IterationCount", "DurationSeconds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ImuLogEntry), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ImuLogEntry.Parser, new[]{ "Time", "EventType", "LinearAccelerationXMps2", "LinearAccelerationYMps2", "LinearAccelerationZMps2" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.DisplayPreferences), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.DisplayPreferences.Parser, new[]{ "XAxisIsTime", "YSecondaryAxisSeries" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Target), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Target.Parser, new[]{ "Name", "IsEnabled", "MeasureEveryNthIteration", "MeasurementFrequency", "Tb", "Ft", "St", "Tm", "Sb", "Id" }, new[]{ "Detail" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ToolingBallTarget), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ToolingBallTarget.Parser, new[]{ "Diameter", "Location", "Results" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.FlipTestTarget), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.FlipTestTarget.Parser, new[]{ "Diameter", "Location", "Results" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.SelfTestTarget), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.SelfTestTarget.Parser, new[]{ "Results" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.TrajectoryMotionTarget), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.TrajectoryMotionTarget.Parser, new[]{ "ScanPoints", "Results" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ScaleBarTarget), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ScaleBarTarget.Parser, new[]{ "Tb1", "Tb2", "Results", "IsAbsolute", "NominalLength" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Environment), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Environment.Parser, new[]{ "HeadTemp", "AirTemp", "AirPressure", "Humidity", "FiberTemp", "IoaBottomTemp", "LrmModuleTemp", "LrmTecBaseTemp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRange), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRange.Parser, new[]{ "Az", "El", "Range" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeQuality), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeQuality.Parser, new[]{ "Az", "El", "Range", "Quality" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeSpacing), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeSpacing.Parser, new[]{ "Az", "El", "Range", "PointSpacing" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Transform), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Transform.Parser, new[]{ "IsValid", "IsIdentity", "R11", "R12", "R13", "R21", "R22", "R23", "R31", "R32", "R33", "Tx", "Ty", "Tz" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ToolingBallResult), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ToolingBallResult.Parser, new[]{ "Success", "Error", "Iteration", "Time", "Env", "MeasuredLocation" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.FlipTestResult), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.FlipTestResult.Parser, new[]{ "Success", "Error", "Iteration", "Time", "Env", "MeasuredLocationFs", "MeasuredLocationBs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.SelfTestResult), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.SelfTestResult.Parser, new[]{ "Success", "Error", "Iteration", "Time", "Env", "MirrorOffset", "MirrorOffsetSpread", "MirrorOffsetStdDev", "MeanQuality", "NumPoints", "NumPointsAboveQualityThreshold" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.TrajectoryMotionResult), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.TrajectoryMotionResult.Parser, new[]{ "Success", "Error", "Iteration", "Time", "Env", "Duration", "NumPoints" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ScaleBarResult), global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.ScaleBarResult.Parser, new[]{ "Success", "Error", "Iteration", "Time", "Env", "Distance" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
