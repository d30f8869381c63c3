/*
 * Defines two protobuf messages for range calibration data. RangeCalMeasurement holds a timestamp,
 * two range doubles, a step-direction flag, an optional environment sub-message and an ordered
 * list of RangePoint entries, each holding three doubles. For both types,
 * MergeFrom(CodedInputStream) and WriteTo hand off to InternalMergeFrom and InternalWriteTo, which
 * read or write fields by wire tag, and CalculateSize predicts the exact byte count that
 * InternalWriteTo produces. Fields at their default (zero, false or null) are skipped on write,
 * and MergeFrom(other) never lets such a field overwrite a local value. Tags the readers do not
 * handle are kept in _unknownFields and written back out, so they survive a read-then-write round
 * trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto {

  #region Messages
  /// <summary>
  /// One measurement record; the debugger display shows the diagnostic JSON text that ToString
  /// returns.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  internal sealed class RangeCalMeasurement : pb::IMessage<RangeCalMeasurement>
      , pb::IBufferMessage {
    /// <summary>
    /// Holds fields read from the wire whose tags this type does not handle. It stays null until
    /// the first such field arrives and is carried through the copy constructor, Equals,
    /// GetHashCode, InternalWriteTo and CalculateSize.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<RangeCalMeasurement> Parser { get { return _parser; } }
    /// <summary>
    /// Shared parser whose factory gives each parse a fresh, empty instance, so fields merged from
    /// the input start from their defaults.
    /// </summary>
    private static readonly pb::MessageParser<RangeCalMeasurement> _parser = new pb::MessageParser<RangeCalMeasurement>(() => new RangeCalMeasurement());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RangeCalMeasurement() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RangeCalMeasurement(RangeCalMeasurement other) : this() {
      time_ = other.time_ != null ? other.time_.Clone() : null;
      nominalRange_ = other.nominalRange_;
      interferometerRange_ = other.interferometerRange_;
      isForwardStep_ = other.isForwardStep_;
      environment_ = other.environment_ != null ? other.environment_.Clone() : null;
      rangeData_ = other.rangeData_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RangeCalMeasurement Clone() {
      return new RangeCalMeasurement(this);
    }

    /// <summary>Field number for the "Time" field.</summary>
    public const int TimeFieldNumber = 1;
    /// <summary>
    /// Null means no timestamp. The setter does no check and accepts null, and a null Time is
    /// skipped by InternalWriteTo and CalculateSize.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp time_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp Time {
      get { return time_; }
      set {
        time_ = value;
      }
    }

    /// <summary>Field number for the "NominalRange" field.</summary>
    public const int NominalRangeFieldNumber = 2;
    /// <summary>
    /// A value of 0 is the default and is not written, so a reader cannot tell 0 apart from a value
    /// that was never set.
    /// </summary>
    private double nominalRange_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public double NominalRange {
      get { return nominalRange_; }
      set {
        nominalRange_ = value;
      }
    }

    /// <summary>Field number for the "InterferometerRange" field.</summary>
    public const int InterferometerRangeFieldNumber = 3;
    private double interferometerRange_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public double InterferometerRange {
      get { return interferometerRange_; }
      set {
        interferometerRange_ = value;
      }
    }

    /// <summary>Field number for the "IsForwardStep" field.</summary>
    public const int IsForwardStepFieldNumber = 4;
    /// <summary>
    /// Only true is written; false is the default and reads back as false whether or not it was
    /// sent.
    /// </summary>
    private bool isForwardStep_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool IsForwardStep {
      get { return isForwardStep_; }
      set {
        isForwardStep_ = value;
      }
    }

    /// <summary>Field number for the "Environment" field.</summary>
    public const int EnvironmentFieldNumber = 5;
    private global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalEnvironment environment_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalEnvironment Environment {
      get { return environment_; }
      set {
        environment_ = value;
      }
    }

    /// <summary>Field number for the "RangeData" field.</summary>
    public const int RangeDataFieldNumber = 6;
    /// <summary>
    /// Tag 50 is field 6 shifted left three bits (48) plus wire type 2 for length-delimited data.
    /// Each point is therefore written as its own tagged, length-prefixed RangePoint and read back
    /// through RangePoint.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangePoint> _repeated_rangeData_codec
        = pb::FieldCodec.ForMessage(50, global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangePoint.Parser);
    /// <summary>
    /// The list is readonly and has no setter, so callers change points by adding to, removing from
    /// or clearing RangeData, never by replacing the list.
    /// </summary>
    private readonly pbc::RepeatedField<global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangePoint> rangeData_ = new pbc::RepeatedField<global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangePoint>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangePoint> RangeData {
      get { return rangeData_; }
    }

    /// <summary>Gets the descriptor for this message.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Takes entry 2 of the reflection descriptor's message list, and RangePoint takes entry 3.
      // Both indices must match the order of messages in that list.
      get { return global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalDataReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as RangeCalMeasurement);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(RangeCalMeasurement other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Time, other.Time)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(NominalRange, other.NominalRange)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(InterferometerRange, other.InterferometerRange)) return false;
      if (IsForwardStep != other.IsForwardStep) return false;
      if (!object.Equals(Environment, other.Environment)) return false;
      if(!rangeData_.Equals(other.rangeData_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // XORs the hash of each non-default field into a seed of 1. Doubles use the same bitwise
      // comparer as Equals, so messages that compare equal get equal hashes.
      int hash = 1;
      if (time_ != null) hash ^= Time.GetHashCode();
      if (NominalRange != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(NominalRange);
      if (InterferometerRange != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(InterferometerRange);
      if (IsForwardStep != false) hash ^= IsForwardStep.GetHashCode();
      if (environment_ != null) hash ^= Environment.GetHashCode();
      hash ^= rangeData_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the message to the buffer writer, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (time_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Time);
      }
      // A value of -0.0 compares equal to 0D, so it is skipped like 0 and reads back as +0.0.
      if (NominalRange != 0D) {
        output.WriteRawTag(17);
        output.WriteDouble(NominalRange);
      }
      if (InterferometerRange != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(InterferometerRange);
      }
      if (IsForwardStep != false) {
        output.WriteRawTag(32);
        output.WriteBool(IsForwardStep);
      }
      if (environment_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(Environment);
      }
      // Writes every point with tag 50 from the codec; an empty list adds nothing.
      rangeData_.WriteTo(ref output, _repeated_rangeData_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (time_ != null) {
        // One byte for the tag, plus what ComputeMessageSize returns, which covers both the length
        // prefix and the body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Time);
      }
      if (NominalRange != 0D) {
        // One tag byte plus eight bytes for the fixed 64-bit double. For example, with only
        // NominalRange and InterferometerRange set, the size is 9 + 9 = 18.
        size += 1 + 8;
      }
      if (InterferometerRange != 0D) {
        size += 1 + 8;
      }
      if (IsForwardStep != false) {
        // One tag byte plus one varint byte holding true.
        size += 1 + 1;
      }
      if (environment_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Environment);
      }
      // Adds the tag, length prefix and body of each point in the list.
      size += rangeData_.CalculateSize(_repeated_rangeData_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(RangeCalMeasurement other) {
      if (other == null) {
        return;
      }
      if (other.time_ != null) {
        // Creates an empty Timestamp first, so the merge combines other's fields into a local
        // instance rather than sharing other's object.
        if (time_ == null) {
          Time = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        Time.MergeFrom(other.Time);
      }
      if (other.NominalRange != 0D) {
        NominalRange = other.NominalRange;
      }
      if (other.InterferometerRange != 0D) {
        InterferometerRange = other.InterferometerRange;
      }
      if (other.IsForwardStep != false) {
        IsForwardStep = other.IsForwardStep;
      }
      if (other.environment_ != null) {
        if (environment_ == null) {
          Environment = new global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalEnvironment();
        }
        Environment.MergeFrom(other.Environment);
      }
      // Appends other's points after the existing ones. Nothing is replaced or de-duplicated, so
      // merging the same message twice adds its points twice.
      rangeData_.Add(other.rangeData_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Parses through InternalMergeFrom. Because this merges, reading into a non-empty message
      // keeps fields the input does not set and adds to the existing point list.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag are its wire type, and 4 closes a group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not listed below is stored rather than dropped. This includes a known field
            // number that arrives with a different wire type, such as field 1 as tag 9.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            if (time_ == null) {
              Time = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(Time);
            break;
          }
          case 17: {
            NominalRange = input.ReadDouble();
            break;
          }
          case 25: {
            InterferometerRange = input.ReadDouble();
            break;
          }
          case 32: {
            IsForwardStep = input.ReadBool();
            break;
          }
          case 42: {
            if (environment_ == null) {
              Environment = new global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalEnvironment();
            }
            input.ReadMessage(Environment);
            break;
          }
          case 50: {
            // Appends the point read with this tag, so successive tag-50 entries build up the list
            // in wire order.
            rangeData_.AddEntriesFrom(ref input, _repeated_rangeData_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// One sample in a measurement's point list. It holds three doubles and no sub-messages, so the
  /// copy constructor copies plain values.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  internal sealed class RangePoint : pb::IMessage<RangePoint>
      , pb::IBufferMessage {
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<RangePoint> Parser { get { return _parser; } }
    private static readonly pb::MessageParser<RangePoint> _parser = new pb::MessageParser<RangePoint>(() => new RangePoint());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RangePoint() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RangePoint(RangePoint other) : this() {
      range_ = other.range_;
      quality_ = other.quality_;
      velocity_ = other.velocity_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RangePoint Clone() {
      return new RangePoint(this);
    }

    /// <summary>Field number for the "Range" field.</summary>
    public const int RangeFieldNumber = 1;
    private double range_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public double Range {
      get { return range_; }
      set {
        range_ = value;
      }
    }

    /// <summary>Field number for the "Quality" field.</summary>
    public const int QualityFieldNumber = 2;
    private double quality_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public double Quality {
      get { return quality_; }
      set {
        quality_ = value;
      }
    }

    /// <summary>Field number for the "Velocity" field.</summary>
    public const int VelocityFieldNumber = 3;
    private double velocity_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public double Velocity {
      get { return velocity_; }
      set {
        velocity_ = value;
      }
    }

    /// <summary>Gets the descriptor for this message.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalDataReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as RangePoint);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(RangePoint other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Range, other.Range)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Quality, other.Quality)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Velocity, other.Velocity)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (Range != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Range);
      if (Quality != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Quality);
      if (Velocity != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Velocity);
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Range != 0D) {
        output.WriteRawTag(9);
        output.WriteDouble(Range);
      }
      if (Quality != 0D) {
        output.WriteRawTag(17);
        output.WriteDouble(Quality);
      }
      if (Velocity != 0D) {
        output.WriteRawTag(25);
        output.WriteDouble(Velocity);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Range != 0D) {
        size += 1 + 8;
      }
      if (Quality != 0D) {
        size += 1 + 8;
      }
      if (Velocity != 0D) {
        size += 1 + 8;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(RangePoint other) {
      if (other == null) {
        return;
      }
      if (other.Range != 0D) {
        Range = other.Range;
      }
      if (other.Quality != 0D) {
        Quality = other.Quality;
      }
      if (other.Velocity != 0D) {
        Velocity = other.Velocity;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 9: {
            Range = input.ReadDouble();
            break;
          }
          case 17: {
            Quality = input.ReadDouble();
            break;
          }
          case 25: {
            Velocity = input.ReadDouble();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
