/*
 * Google.Protobuf message classes for automeasure data: Plan and ToolingBallTarget. Each keeps its
 * fields in private backing fields and implements the buffer-message contract. Writing goes
 * WriteTo → WriteRawMessage → InternalWriteTo, and CalculateSize must give the same byte count
 * field by field. Reading goes Parser or MergeFrom(CodedInputStream) → ReadRawMessage →
 * InternalMergeFrom, which dispatches on each tag and keeps unrecognized tags in _unknownFields so
 * they are written back out. Plan holds ten fields, nested messages, and two repeated lists.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto
{
    /// <summary>
    /// Plan bundles a name, a list of targets, two transforms, an iteration counter, elapsed time,
    /// display preferences, a stop condition, IMU log entries and a system name. Its constructor
    /// gives it transform defaults that the parser partly undoes.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [SuppressMessage("ReSharper", "UseStringInterpolation")]
    [SuppressMessage("ReSharper", "CanExtractXmlCommentFromGetter")]
    [SuppressMessage("ReSharper", "CanExtractXmlCommentFromSetter")]
    [SuppressMessage("ReSharper", "PreferExplicitDiscardDeclaration")]
    [SuppressMessage("ReSharper", "CheckNamespace")]
    [SuppressMessage("ReSharper", "ConvertIfStatementToSwitchStatement")]
    internal sealed class Plan : IMessage<Plan>, IBufferMessage {
    /// <summary>
    /// Stays null until a tag with no matching case is read or merged in. It is written after all
    /// known fields, so unrecognized data survives a read-then-write round trip.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// Each wire tag is (field number &lt;&lt; 3) | wire type; for example, Name is field 1 and
    /// length-delimited (type 2), so its tag is 10.
    /// </summary>
    public const int NameFieldNumber = 1;
    private string name_ = "";

    public const int TargetsFieldNumber = 2;
    /// <summary>
    /// Readonly and never null; callers change the list in place because the property has no
    /// setter.
    /// </summary>
    private readonly RepeatedField<Target> targets_ = new RepeatedField<Target>();

    public const int TrihedralTransformFieldNumber = 3;
    private Transform trihedralTransform_;

    public const int ActiveTransformFieldNumber = 4;
    private Transform activeTransform_;

    public const int CurrentIterationFieldNumber = 5;
    private uint currentIteration_;

    public const int ElapsedTimeFieldNumber = 6;
    /// <summary>
    /// Encoded as a fixed 8-byte double, wire type 1.
    /// </summary>
    private double elapsedTime_;

    public const int PreferencesFieldNumber = 7;
    private DisplayPreferences preferences_;

    public const int StopConditionFieldNumber = 8;
    private StopCondition stopCondition_;

    public const int ImuLogEntriesFieldNumber = 9;
    private readonly RepeatedField<ImuLogEntry> imuLogEntries_ = new RepeatedField<ImuLogEntry>();

    public const int SystemNameFieldNumber = 10;
    private string systemName_ = "";

    /// <summary>
    /// Runs OnConstruction, so every Plan built here, by the copy constructor or by the parser
    /// first gets both transforms.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public Plan() {
      OnConstruction();
    }

    /// <summary>
    /// Every new Plan starts with both transforms non-null, except that the parser clears
    /// ActiveTransform on each Plan it creates.
    /// Both are therefore always written as tags 26 and 34, even when empty. Only assigning null
    /// drops them from the output.
    /// </summary>
    private void OnConstruction() {
      TrihedralTransform = new Transform();
      ActiveTransform = Transform.Identity();
    }

    /// <summary>
    /// Deep copy. this() installs the default transforms first and the assignments below overwrite
    /// them, so a null transform in other stays null in the copy. Strings are shared because they
    /// are immutable.
    /// </summary>
    [DebuggerNonUserCode]
    public Plan(Plan other) : this() {
      name_ = other.name_;
      targets_ = other.targets_.Clone();
      trihedralTransform_ = other.trihedralTransform_ != null ? other.trihedralTransform_.Clone() : null;
      activeTransform_ = other.activeTransform_ != null ? other.activeTransform_.Clone() : null;
      currentIteration_ = other.currentIteration_;
      elapsedTime_ = other.elapsedTime_;
      preferences_ = other.preferences_ != null ? other.preferences_.Clone() : null;
      stopCondition_ = other.stopCondition_ != null ? other.stopCondition_.Clone() : null;
      imuLogEntries_ = other.imuLogEntries_.Clone();
      systemName_ = other.systemName_;
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public Plan Clone() {
      return new Plan(this);
    }

    /// <summary>
    /// Assigning null throws ArgumentNullException through CheckNotNull. The empty-string default
    /// is never serialized.
    /// </summary>
    [DebuggerNonUserCode]
    public string Name {
      get { return name_; }
      set {
        name_ = ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Read-only reference to the live list; adding or removing through it changes this Plan.
    /// </summary>
    [DebuggerNonUserCode]
    public RepeatedField<Target> Targets {
      get { return targets_; }
    }

    [DebuggerNonUserCode]
    public Transform TrihedralTransform {
      get { return trihedralTransform_; }
      set {
        trihedralTransform_ = value;
      }
    }

    [DebuggerNonUserCode]
    public Transform ActiveTransform {
      get { return activeTransform_; }
      set {
        activeTransform_ = value;
      }
    }

    [DebuggerNonUserCode]
    public uint CurrentIteration {
      get { return currentIteration_; }
      set {
        currentIteration_ = value;
      }
    }

    [DebuggerNonUserCode]
    public double ElapsedTime {
      get { return elapsedTime_; }
      set {
        elapsedTime_ = value;
      }
    }

    [DebuggerNonUserCode]
    public DisplayPreferences Preferences {
      get { return preferences_; }
      set {
        preferences_ = value;
      }
    }

    [DebuggerNonUserCode]
    public StopCondition StopCondition {
      get { return stopCondition_; }
      set {
        stopCondition_ = value;
      }
    }

    [DebuggerNonUserCode]
    public RepeatedField<ImuLogEntry> ImuLogEntries {
      get { return imuLogEntries_; }
    }

    [DebuggerNonUserCode]
    public string SystemName {
      get { return systemName_; }
      set {
        systemName_ = ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [DebuggerNonUserCode]
    public override bool Equals(object other) {
      return Equals(other as Plan);
    }

    /// <summary>
    /// Compares field by field, with repeated fields compared element by element in order.
    /// ElapsedTime uses a bitwise comparison, so equal NaN bit patterns match but 0.0 and -0.0 do
    /// not.
    /// </summary>
    [DebuggerNonUserCode]
    public bool Equals(Plan other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Name != other.Name) return false;
      if(!targets_.Equals(other.targets_)) return false;
      if (!object.Equals(TrihedralTransform, other.TrihedralTransform)) return false;
      if (!object.Equals(ActiveTransform, other.ActiveTransform)) return false;
      if (CurrentIteration != other.CurrentIteration) return false;
      if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(ElapsedTime, other.ElapsedTime)) return false;
      if (!object.Equals(Preferences, other.Preferences)) return false;
      if (!object.Equals(StopCondition, other.StopCondition)) return false;
      if(!imuLogEntries_.Equals(other.imuLogEntries_)) return false;
      if (SystemName != other.SystemName) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of each field that is not at its default. Empty strings, a
    /// zero counter, zero time and null messages add nothing, while the repeated lists always
    /// contribute.
    /// </summary>
    [DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      hash ^= targets_.GetHashCode();
      if (trihedralTransform_ != null) hash ^= TrihedralTransform.GetHashCode();
      if (activeTransform_ != null) hash ^= ActiveTransform.GetHashCode();
      if (CurrentIteration != 0) hash ^= CurrentIteration.GetHashCode();
      if (ElapsedTime != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(ElapsedTime);
      if (preferences_ != null) hash ^= Preferences.GetHashCode();
      if (stopCondition_ != null) hash ^= StopCondition.GetHashCode();
      hash ^= imuLogEntries_.GetHashCode();
      if (SystemName.Length != 0) hash ^= SystemName.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [DebuggerNonUserCode]
    public override string ToString() {
      return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    public void WriteTo(CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Emits fields in field-number order. Scalars and strings at their default are skipped, and
    /// message fields are written whenever non-null, even when empty.
    /// </summary>
    [DebuggerNonUserCode]
    void IBufferMessage.InternalWriteTo(ref WriteContext output) {
      if (Name.Length != 0) {
        // 10 = (1 << 3) | 2: field 1, length-delimited.
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      // Each element gets its own tag 18 and a length prefix from the codec; an empty list writes
      // nothing.
      targets_.WriteTo(ref output, _repeated_targets_codec);
      if (trihedralTransform_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(TrihedralTransform);
      }
      if (activeTransform_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(ActiveTransform);
      }
      if (CurrentIteration != 0) {
        // 40 = (5 << 3) | 0: field 5 as a varint.
        output.WriteRawTag(40);
        output.WriteUInt32(CurrentIteration);
      }
      if (ElapsedTime != 0D) {
        // 49 = (6 << 3) | 1: field 6 as fixed64. Zero is skipped, but NaN is not equal to zero and
        // so is written.
        output.WriteRawTag(49);
        output.WriteDouble(ElapsedTime);
      }
      if (preferences_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(Preferences);
      }
      if (stopCondition_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(StopCondition);
      }
      imuLogEntries_.WriteTo(ref output, _repeated_imuLogEntries_codec);
      if (SystemName.Length != 0) {
        // 82 = (10 << 3) | 2: field 10, length-delimited.
        output.WriteRawTag(82);
        output.WriteString(SystemName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must match InternalWriteTo byte for byte. Every tag costs one byte because all field numbers
    /// are 15 or lower; for example, Name "abc" adds 1 tag + 1 length + 3 = 5.
    /// </summary>
    [DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (Name.Length != 0) {
        size += 1 + CodedOutputStream.ComputeStringSize(Name);
      }
      size += targets_.CalculateSize(_repeated_targets_codec);
      if (trihedralTransform_ != null) {
        size += 1 + CodedOutputStream.ComputeMessageSize(TrihedralTransform);
      }
      if (activeTransform_ != null) {
        size += 1 + CodedOutputStream.ComputeMessageSize(ActiveTransform);
      }
      if (CurrentIteration != 0) {
        size += 1 + CodedOutputStream.ComputeUInt32Size(CurrentIteration);
      }
      if (ElapsedTime != 0D) {
        // One tag byte plus the eight fixed bytes of a double, whatever its value.
        size += 1 + 8;
      }
      if (preferences_ != null) {
        size += 1 + CodedOutputStream.ComputeMessageSize(Preferences);
      }
      if (stopCondition_ != null) {
        size += 1 + CodedOutputStream.ComputeMessageSize(StopCondition);
      }
      size += imuLogEntries_.CalculateSize(_repeated_imuLogEntries_codec);
      if (SystemName.Length != 0) {
        size += 1 + CodedOutputStream.ComputeStringSize(SystemName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A null other is ignored. Strings and scalars are copied only when non-default, so a default
    /// in other never clears a value here. Lists are appended, and message fields are merged
    /// recursively.
    /// </summary>
    [DebuggerNonUserCode]
    public void MergeFrom(Plan other) {
      if (other == null) {
        return;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      targets_.Add(other.targets_);
      if (other.trihedralTransform_ != null) {
        // A target is created only when missing; otherwise the existing transform absorbs the
        // incoming fields instead of being replaced.
        if (trihedralTransform_ == null) {
          TrihedralTransform = new Transform();
        }
        TrihedralTransform.MergeFrom(other.TrihedralTransform);
      }
      if (other.activeTransform_ != null) {
        if (activeTransform_ == null) {
          ActiveTransform = new Transform();
        }
        ActiveTransform.MergeFrom(other.ActiveTransform);
      }
      if (other.CurrentIteration != 0) {
        CurrentIteration = other.CurrentIteration;
      }
      if (other.ElapsedTime != 0D) {
        ElapsedTime = other.ElapsedTime;
      }
      if (other.preferences_ != null) {
        if (preferences_ == null) {
          Preferences = new DisplayPreferences();
        }
        Preferences.MergeFrom(other.Preferences);
      }
      if (other.stopCondition_ != null) {
        if (stopCondition_ == null) {
          StopCondition = new StopCondition();
        }
        StopCondition.MergeFrom(other.StopCondition);
      }
      imuLogEntries_.Add(other.imuLogEntries_);
      if (other.SystemName.Length != 0) {
        SystemName = other.SystemName;
      }
      // Combines both sets of unknown fields so neither side's unrecognized data is lost.
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public void MergeFrom(CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Loops until ReadTag returns 0 at the end of the input or the current length limit. A
    /// repeated singular field overwrites earlier values (last wins), while repeated fields keep
    /// appending.
    /// </summary>
    [DebuggerNonUserCode]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Catches unknown field numbers and also known fields sent with another wire type; for
            // example, field 1 as a varint arrives as tag 8, not 10, and is stored here.
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            Name = input.ReadString();
            break;
          }
          case 18: {
            // Appends to whatever the list already holds; parsing into an existing Plan does not
            // clear it.
            targets_.AddEntriesFrom(ref input, _repeated_targets_codec);
            break;
          }
          case 26: {
            // A Plan built by the parser already has the empty transform from OnConstruction, so
            // this branch only runs after TrihedralTransform was set to null.
            if (trihedralTransform_ == null) {
              TrihedralTransform = new Transform();
            }
            input.ReadMessage(TrihedralTransform);
            break;
          }
          case 34: {
            // The parser's new Plan holds no ActiveTransform, so a fresh one is created here. On
            // an existing Plan, ReadMessage merges into its transform rather than replacing it.
            // Any field the incoming transform leaves at its default keeps its current value.
            if (activeTransform_ == null) {
              ActiveTransform = new Transform();
            }
            input.ReadMessage(ActiveTransform);
            break;
          }
          case 40: {
            CurrentIteration = input.ReadUInt32();
            break;
          }
          case 49: {
            ElapsedTime = input.ReadDouble();
            break;
          }
          case 58: {
            if (preferences_ == null) {
              Preferences = new DisplayPreferences();
            }
            input.ReadMessage(Preferences);
            break;
          }
          case 66: {
            if (stopCondition_ == null) {
              StopCondition = new StopCondition();
            }
            input.ReadMessage(StopCondition);
            break;
          }
          case 74: {
            // 74 = (9 << 3) | 2; entries are added after any already present.
            imuLogEntries_.AddEntriesFrom(ref input, _repeated_imuLogEntries_codec);
            break;
          }
          case 82: {
            SystemName = input.ReadString();
            break;
          }
        }
      }
    }

    #region Static roots
    /// <summary>
    /// The object initializer runs after the constructor, so the Identity transform from
    /// OnConstruction is thrown away. A parsed Plan without tag 34 has a null ActiveTransform,
    /// while its TrihedralTransform is a non-null empty Transform even when tag 26 is absent.
    /// </summary>
    private static readonly MessageParser<Plan> _parser = new MessageParser<Plan>(() => new Plan { ActiveTransform = null });
    [DebuggerNonUserCode]
    public static MessageParser<Plan> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    public static MessageDescriptor Descriptor {
      // Taken by position 0 in the message types registered with AutoMeasureDataReflection.
      get { return AutoMeasureDataReflection.Descriptor.MessageTypes[0]; }
    }

    [DebuggerNonUserCode]
    MessageDescriptor IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// 18 = (2 &lt;&lt; 3) | 2. The same codec serves writing, sizing and the case 18 read, so all
    /// three stay consistent.
    /// </summary>
    private static readonly FieldCodec<Target> _repeated_targets_codec
        = FieldCodec.ForMessage(18, Target.Parser);

    private static readonly FieldCodec<ImuLogEntry> _repeated_imuLogEntries_codec
        = FieldCodec.ForMessage(74, ImuLogEntry.Parser);

    #endregion
  }

    /// <summary>
    /// ToolingBallTarget holds a ball diameter, a location and a list of measurement results, plus
    /// a helper that picks the latest successful measurement.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [SuppressMessage("ReSharper", "UseStringInterpolation")]
    [SuppressMessage("ReSharper", "CanExtractXmlCommentFromGetter")]
    [SuppressMessage("ReSharper", "CanExtractXmlCommentFromSetter")]
    [SuppressMessage("ReSharper", "PreferExplicitDiscardDeclaration")]
    [SuppressMessage("ReSharper", "CheckNamespace")]
    [SuppressMessage("ReSharper", "ConvertIfStatementToSwitchStatement")]
    internal sealed class ToolingBallTarget : IMessage<ToolingBallTarget>, IBufferMessage {
    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// Tags here: 9 = (1 &lt;&lt; 3) | 1 for the double, 18 for Location, 26 for each result.
    /// </summary>
    public const int DiameterFieldNumber = 1;
    private double diameter_;

    public const int LocationFieldNumber = 2;
    private AzElRange location_;

    public const int ResultsFieldNumber = 3;
    /// <summary>
    /// Searches Results from the end for the last entry with Success set and returns its
    /// MeasuredLocation converted by explicit cast to the Geom11 type. It returns null when no
    /// result succeeded. If the last success has a null MeasuredLocation, the result is also null,
    /// and earlier successes are not consulted.
    /// </summary>
    public AlbeNex.LR.Geom11.AzElRangeQuality? LastSuccessfulMeasuredLocation() {
      AzElRangeQuality measured = Results?.LastOrDefault(r => r.Success)?.MeasuredLocation;
      if (measured == null) {
        return null;
      }
      return (AlbeNex.LR.Geom11.AzElRangeQuality)measured;
    }

    [DebuggerNonUserCode]
    public static MessageParser<ToolingBallTarget> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    public static MessageDescriptor Descriptor {
      // Taken by position 5 in the message types registered with AutoMeasureDataReflection.
      get { return AutoMeasureDataReflection.Descriptor.MessageTypes[5]; }
    }

    [DebuggerNonUserCode]
    MessageDescriptor IMessage.Descriptor {
      get { return Descriptor; }
    }
    /// <summary>
    /// Readonly and never null, filled by appending during parse and merge.
    /// </summary>
    private readonly RepeatedField<ToolingBallResult> results_ = new RepeatedField<ToolingBallResult>();

    /// <summary>
    /// Has no construction hook, so Location starts null and tag 18 is not written until one is
    /// assigned.
    /// </summary>
    [DebuggerNonUserCode]
    public ToolingBallTarget() {
    }

    [DebuggerNonUserCode]
    public ToolingBallTarget(ToolingBallTarget other) : this() {
      diameter_ = other.diameter_;
      location_ = other.location_ != null ? other.location_.Clone() : null;
      results_ = other.results_.Clone();
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public ToolingBallTarget Clone() {
      return new ToolingBallTarget(this);
    }

    [DebuggerNonUserCode]
    public double Diameter {
      get { return diameter_; }
      set {
        diameter_ = value;
      }
    }

    [DebuggerNonUserCode]
    public AzElRange Location {
      get { return location_; }
      set {
        location_ = value;
      }
    }

    [DebuggerNonUserCode]
    public RepeatedField<ToolingBallResult> Results {
      get { return results_; }
    }

    [DebuggerNonUserCode]
    public override bool Equals(object other) {
      return Equals(other as ToolingBallTarget);
    }

    [DebuggerNonUserCode]
    public bool Equals(ToolingBallTarget other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Diameter, other.Diameter)) return false;
      if (!object.Equals(Location, other.Location)) return false;
      if(!results_.Equals(other.results_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      if (Diameter != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Diameter);
      if (location_ != null) hash ^= Location.GetHashCode();
      hash ^= results_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [DebuggerNonUserCode]
    public override string ToString() {
      return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    public void WriteTo(CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    void IBufferMessage.InternalWriteTo(ref WriteContext output) {
      if (Diameter != 0D) {
        output.WriteRawTag(9);
        output.WriteDouble(Diameter);
      }
      if (location_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Location);
      }
      results_.WriteTo(ref output, _repeated_results_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (Diameter != 0D) {
        // One tag byte plus eight bytes for the fixed64 double.
        size += 1 + 8;
      }
      if (location_ != null) {
        size += 1 + CodedOutputStream.ComputeMessageSize(Location);
      }
      size += results_.CalculateSize(_repeated_results_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [DebuggerNonUserCode]
    public void MergeFrom(ToolingBallTarget other) {
      if (other == null) {
        return;
      }
      if (other.Diameter != 0D) {
        Diameter = other.Diameter;
      }
      if (other.location_ != null) {
        if (location_ == null) {
          Location = new AzElRange();
        }
        Location.MergeFrom(other.Location);
      }
      results_.Add(other.results_);
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public void MergeFrom(CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Same tag loop as Plan's: known tags are dispatched, and anything else goes into
    /// _unknownFields.
    /// </summary>
    [DebuggerNonUserCode]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 9: {
            Diameter = input.ReadDouble();
            break;
          }
          case 18: {
            // ReadMessage merges into an existing Location, so fields the incoming data leaves at
            // default keep their current values.
            if (location_ == null) {
              Location = new AzElRange();
            }
            input.ReadMessage(Location);
            break;
          }
          case 26: {
            results_.AddEntriesFrom(ref input, _repeated_results_codec);
            break;
          }
        }
      }
    }

    #region Static roots
    /// <summary>
    /// Unlike Plan's parser, this one adjusts nothing after construction.
    /// </summary>
    private static readonly MessageParser<ToolingBallTarget> _parser = new MessageParser<ToolingBallTarget>(() => new ToolingBallTarget());
    /// <summary>
    /// 26 = (3 &lt;&lt; 3) | 2, matching case 26 in InternalMergeFrom.
    /// </summary>
    private static readonly FieldCodec<ToolingBallResult> _repeated_results_codec
        = FieldCodec.ForMessage(26, ToolingBallResult.Parser);

    #endregion
  }

}
