/*
 * Holds a request message carrying a handle, a starting location and a target set given as JSON
 * text, and converts it to and from the protobuf wire format. The JSON value sits in a oneof with
 * a single member. targets_ holds the value and targetsCase_ records which case is active, and the
 * Json setter and ClearTargets always update the two together. Unlike the plain fields, Json is
 * written, counted and merged whenever its case is set, even when the string is empty. Writing,
 * size calculation and parsing follow the same tag scheme, with unrecognised fields kept in
 * _unknownFields.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace AlbeNex.LR.Api.Grpc
{
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    internal sealed class OptimizeGeTargetsRequest : pb::IMessage<OptimizeGeTargetsRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// Shared parser whose factory gives each parse a fresh empty instance.
        /// </summary>
        private static readonly pb::MessageParser<OptimizeGeTargetsRequest> _parser = new pb::MessageParser<OptimizeGeTargetsRequest>(() => new OptimizeGeTargetsRequest());
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<OptimizeGeTargetsRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 29 selects the 30th message type, counting from zero, in the file-level
            // reflection descriptor.
            get { return LrApiReflection.Descriptor.MessageTypes[29]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public OptimizeGeTargetsRequest()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public OptimizeGeTargetsRequest(OptimizeGeTargetsRequest other) : this()
        {
            lrHandle_ = other.lrHandle_;
            // Start is cloned so the copy owns its own instance. The oneof is copied through the
            // Json setter so the copy's case is set too; a source with case None leaves the copy
            // at None.
            start_ = other.start_ != null ? other.start_.Clone() : null;
            switch (other.TargetsCase)
            {
                case TargetsOneofCase.Json:
                    Json = other.Json;
                    break;
            }
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public OptimizeGeTargetsRequest Clone()
        {
            return new OptimizeGeTargetsRequest(this);
        }

        public const int LrHandleFieldNumber = 1;
        private ulong lrHandle_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong LrHandle
        {
            get { return lrHandle_; }
            set { lrHandle_ = value; }
        }

        public const int StartFieldNumber = 2;
        /// <summary>
        /// Null means absent. Field number 2 is length-delimited, which gives tag 18.
        /// </summary>
        private AzElRange start_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AzElRange Start
        {
            get { return start_; }
            set { start_ = value; }
        }

        public const int JsonFieldNumber = 3;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Json
        {
            // Returns the empty string when Json is not the active case, so only HasJson tells an
            // unset value from one set to empty.
            get { return HasJson ? (string)targets_ : ""; }
            set
            {
                // Rejects null, then marks Json as the active case, so assigning even an empty
                // string makes HasJson true.
                targets_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
                targetsCase_ = TargetsOneofCase.Json;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool HasJson
        {
            get { return targetsCase_ == TargetsOneofCase.Json; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearJson()
        {
            // Does nothing unless Json is the active case; otherwise it resets both the value and
            // the case.
            if (HasJson)
            {
                ClearTargets();
            }
        }

        /// <summary>
        /// Storage for the active oneof member, typed as object; null when the case is None.
        /// </summary>
        private object targets_;

        /// <summary>
        /// Json's value 3 equals JsonFieldNumber, and None = 0 means no member is set.
        /// </summary>
        public enum TargetsOneofCase
        {
            None = 0,
            Json = 3,
        }

        private TargetsOneofCase targetsCase_ = TargetsOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public TargetsOneofCase TargetsCase
        {
            get { return targetsCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearTargets()
        {
            // The case and the value are reset together so they stay consistent.
            targetsCase_ = TargetsOneofCase.None;
            targets_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as OptimizeGeTargetsRequest);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(OptimizeGeTargetsRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Json reads as empty both when unset and when set to the empty string, so TargetsCase
            // is compared too to tell those apart.
            if (LrHandle != other.LrHandle) return false;
            if (!object.Equals(Start, other.Start)) return false;
            if (Json != other.Json) return false;
            if (TargetsCase != other.TargetsCase) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (LrHandle != 0UL) hash ^= LrHandle.GetHashCode();
            if (start_ != null) hash ^= Start.GetHashCode();
            if (HasJson) hash ^= Json.GetHashCode();
            // The case is XORed in unconditionally, so an unset oneof adds 0 and a set Json adds 3
            // besides its string hash.
            hash ^= (int)targetsCase_;
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            if (LrHandle != 0UL)
            {
                output.WriteRawTag(8);
                output.WriteUInt64(LrHandle);
            }
            if (start_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(Start);
            }
            // Written whenever the case is set, even for an empty string, so an explicitly empty
            // Json survives a round trip. An empty Json costs 2 bytes: tag 26 and length 0.
            if (HasJson)
            {
                output.WriteRawTag(26);
                output.WriteString(Json);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (LrHandle != 0UL)
            {
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LrHandle);
            }
            if (start_ != null)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Start);
            }
            // Mirrors the HasJson test in InternalWriteTo so the computed size matches the bytes
            // written.
            if (HasJson)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Json);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(OptimizeGeTargetsRequest other)
        {
            if (other == null)
            {
                return;
            }
            if (other.LrHandle != 0UL)
            {
                LrHandle = other.LrHandle;
            }
            // Start is merged into rather than replaced, created empty first if absent, so
            // sub-fields set only here survive.
            if (other.start_ != null)
            {
                if (start_ == null)
                {
                    Start = new AzElRange();
                }
                Start.MergeFrom(other.Start);
            }
            // The oneof merges by case. If other has Json set, its value replaces this one even
            // when empty; if other's case is None, this message's oneof is left untouched.
            switch (other.TargetsCase)
            {
                case TargetsOneofCase.Json:
                    Json = other.Json;
                    break;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 is an end-group marker, so reaching one ends this message when it
                // was read as a group.
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    // Unrecognised tags, including a known field number with an unexpected wire
                    // type, are kept as unknown fields.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        {
                            LrHandle = input.ReadUInt64();
                            break;
                        }
                    case 18:
                        {
                            // A repeated occurrence of field 2 merges into the existing Start
                            // instead of replacing it.
                            if (start_ == null)
                            {
                                Start = new AzElRange();
                            }
                            input.ReadMessage(Start);
                            break;
                        }
                    case 26:
                        {
                            // Each occurrence of tag 26 sets Json and its case, so when the field
                            // repeats the last value wins.
                            Json = input.ReadString();
                            break;
                        }
                }
            }
        }
    }
}
