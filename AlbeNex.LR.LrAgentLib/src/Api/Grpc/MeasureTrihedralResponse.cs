/*
 * Holds one response message of a protobuf-defined API and converts it between object form and the
 * protobuf wire format. The message carries a handle, an error code and message, a measured
 * location, a measured orientation and a quality value. Writing goes from WriteTo into
 * InternalWriteTo, which must emit exactly the fields CalculateSize counts, so the two have to
 * change together. Reading goes from Parser or MergeFrom(CodedInputStream) into InternalMergeFrom,
 * which dispatches on each wire tag and keeps unrecognised fields in _unknownFields so they are
 * written back out. Fields at their default value (zero, empty string, null) are neither written
 * nor counted, and merging never lets a default overwrite a set value.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace AlbeNex.LR.Api.Grpc
{
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    internal sealed class MeasureTrihedralResponse : pb::IMessage<MeasureTrihedralResponse>, pb::IBufferMessage
    {
        /// <summary>
        /// Shared parser whose factory gives each parse a fresh empty instance; Parser exposes it.
        /// </summary>
        private static readonly pb::MessageParser<MeasureTrihedralResponse> _parser = new pb::MessageParser<MeasureTrihedralResponse>(() => new MeasureTrihedralResponse());
        /// <summary>
        /// Holds fields read from the wire whose tags InternalMergeFrom does not handle. It stays
        /// null until one arrives and is carried through cloning, equality, hashing, merging and
        /// writing.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<MeasureTrihedralResponse> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor
        {
            // Looks up this message's descriptor by position in the file-level reflection
            // descriptor, so index 28 ties the class to the 29th message type listed there,
            // counting from zero.
            get { return LrApiReflection.Descriptor.MessageTypes[28]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MeasureTrihedralResponse()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MeasureTrihedralResponse(MeasureTrihedralResponse other) : this()
        {
            // Scalars and the immutable string are copied by value, while the two nested messages
            // below are cloned, so the copy can be changed without touching the original.
            lrHandle_ = other.lrHandle_;
            errorCode_ = other.errorCode_;
            errorMessage_ = other.errorMessage_;
            measuredLocation_ = other.measuredLocation_ != null ? other.measuredLocation_.Clone() : null;
            measuredOrientation_ = other.measuredOrientation_ != null ? other.measuredOrientation_.Clone() : null;
            quality_ = other.quality_;
            // Unknown fields are cloned as well, so writing the copy still emits them.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MeasureTrihedralResponse Clone()
        {
            return new MeasureTrihedralResponse(this);
        }

        /// <summary>
        /// Field number 1 with wire type 0 (varint) forms tag 8, which InternalWriteTo emits and
        /// InternalMergeFrom matches.
        /// </summary>
        public const int LrHandleFieldNumber = 1;
        private ulong lrHandle_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong LrHandle
        {
            get { return lrHandle_; }
            set { lrHandle_ = value; }
        }

        public const int ErrorCodeFieldNumber = 2;
        private LrErrorCode errorCode_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public LrErrorCode ErrorCode
        {
            get { return errorCode_; }
            set { errorCode_ = value; }
        }

        public const int ErrorMessageFieldNumber = 3;
        /// <summary>
        /// Starts as the empty string and its setter rejects null, so ErrorMessage.Length can be
        /// read elsewhere without a null check.
        /// </summary>
        private string errorMessage_ = "";
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ErrorMessage
        {
            get { return errorMessage_; }
            set { errorMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int MeasuredLocationFieldNumber = 4;
        /// <summary>
        /// Null means the field is absent; it is then skipped when writing, sizing and hashing.
        /// </summary>
        private AzElRange measuredLocation_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AzElRange MeasuredLocation
        {
            get { return measuredLocation_; }
            set { measuredLocation_ = value; }
        }

        public const int MeasuredOrientationFieldNumber = 5;
        private AbgOrientation measuredOrientation_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AbgOrientation MeasuredOrientation
        {
            get { return measuredOrientation_; }
            set { measuredOrientation_ = value; }
        }

        /// <summary>
        /// Field number 6 with wire type 1 (fixed 64-bit) gives tag 49, and a written value always
        /// takes 8 bytes after its 1-byte tag.
        /// </summary>
        public const int QualityFieldNumber = 6;
        private double quality_;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public double Quality
        {
            get { return quality_; }
            set { quality_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as MeasureTrihedralResponse);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(MeasureTrihedralResponse other)
        {
            // Null is never equal and the same instance always is. Past those shortcuts, every
            // field, nested messages through their own Equals, and the unknown-field set must all
            // match.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (LrHandle != other.LrHandle) return false;
            if (ErrorCode != other.ErrorCode) return false;
            if (ErrorMessage != other.ErrorMessage) return false;
            if (!object.Equals(MeasuredLocation, other.MeasuredLocation)) return false;
            if (!object.Equals(MeasuredOrientation, other.MeasuredOrientation)) return false;
            // Quality is compared by bit pattern, so a NaN equals an identical NaN, while 0.0 and
            // -0.0 are unequal, unlike with the == operator.
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Quality, other.Quality)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // Starts at 1 and XORs in only non-default fields, so a message with every field at
            // its default and no unknown fields hashes to 1. Equal messages share the same
            // non-default fields, so they get the same hash.
            int hash = 1;
            if (LrHandle != 0UL) hash ^= LrHandle.GetHashCode();
            if (ErrorCode != default(LrErrorCode)) hash ^= ErrorCode.GetHashCode();
            if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
            if (measuredLocation_ != null) hash ^= MeasuredLocation.GetHashCode();
            if (measuredOrientation_ != null) hash ^= MeasuredOrientation.GetHashCode();
            if (Quality != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Quality);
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
            // Renders the message as diagnostic JSON, which the DebuggerDisplay attribute on the
            // class also shows.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Hands the stream to the buffer-based write path, which ends up in InternalWriteTo
            // below.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            // Fields go out in field-number order, each as its tag byte followed by the value; for
            // example LrHandle 300 becomes tag 8, then the varint bytes 0xAC 0x02.
            if (LrHandle != 0UL)
            {
                output.WriteRawTag(8);
                output.WriteUInt64(LrHandle);
            }
            if (ErrorCode != default(LrErrorCode))
            {
                output.WriteRawTag(16);
                output.WriteEnum((int)ErrorCode);
            }
            if (ErrorMessage.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(ErrorMessage);
            }
            if (measuredLocation_ != null)
            {
                // Tag 34 is field 4 with wire type 2 (length-delimited); WriteMessage prefixes the
                // nested message with its length.
                output.WriteRawTag(34);
                output.WriteMessage(MeasuredLocation);
            }
            if (measuredOrientation_ != null)
            {
                output.WriteRawTag(42);
                output.WriteMessage(MeasuredOrientation);
            }
            if (Quality != 0D)
            {
                output.WriteRawTag(49);
                output.WriteDouble(Quality);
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
            // Must count exactly the bytes InternalWriteTo emits. Each present field adds one byte
            // for its tag, since every tag here is below 128, plus its encoded value, so LrHandle
            // 300 adds 1 + 2 = 3.
            int size = 0;
            if (LrHandle != 0UL)
            {
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LrHandle);
            }
            if (ErrorCode != default(LrErrorCode))
            {
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)ErrorCode);
            }
            if (ErrorMessage.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ErrorMessage);
            }
            if (measuredLocation_ != null)
            {
                // ComputeMessageSize includes the length prefix as well as the nested message's
                // own size.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(MeasuredLocation);
            }
            if (measuredOrientation_ != null)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(MeasuredOrientation);
            }
            if (Quality != 0D)
            {
                size += 1 + 8;
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(MeasureTrihedralResponse other)
        {
            // Merging null is a no-op.
            if (other == null)
            {
                return;
            }
            // Only non-default scalars overwrite, so a zero or empty string in other can never
            // clear a value already set here.
            if (other.LrHandle != 0UL)
            {
                LrHandle = other.LrHandle;
            }
            if (other.ErrorCode != default(LrErrorCode))
            {
                ErrorCode = other.ErrorCode;
            }
            if (other.ErrorMessage.Length != 0)
            {
                ErrorMessage = other.ErrorMessage;
            }
            if (other.measuredLocation_ != null)
            {
                // The nested message is merged into rather than replaced, with an empty one
                // created first if absent, so sub-fields set only here survive.
                if (measuredLocation_ == null)
                {
                    MeasuredLocation = new AzElRange();
                }
                MeasuredLocation.MergeFrom(other.MeasuredLocation);
            }
            if (other.measuredOrientation_ != null)
            {
                if (measuredOrientation_ == null)
                {
                    MeasuredOrientation = new AbgOrientation();
                }
                MeasuredOrientation.MergeFrom(other.MeasuredOrientation);
            }
            if (other.Quality != 0D)
            {
                Quality = other.Quality;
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
            // Reads tags until the input is exhausted, at which point ReadTag yields 0.
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 marks an end-group, meaning this message was read as a group and its
                // end has been reached, so parsing stops.
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    // Any other tag is kept as an unknown field rather than dropped, including a
                    // known field number that arrives with an unexpected wire type.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        {
                            LrHandle = input.ReadUInt64();
                            break;
                        }
                    case 16:
                        {
                            ErrorCode = (LrErrorCode)input.ReadEnum();
                            break;
                        }
                    case 26:
                        {
                            ErrorMessage = input.ReadString();
                            break;
                        }
                    case 34:
                        {
                            // A repeated occurrence of field 4 merges into the existing message
                            // instead of replacing it, matching MergeFrom's handling of embedded
                            // messages.
                            if (measuredLocation_ == null)
                            {
                                MeasuredLocation = new AzElRange();
                            }
                            input.ReadMessage(MeasuredLocation);
                            break;
                        }
                    case 42:
                        {
                            if (measuredOrientation_ == null)
                            {
                                MeasuredOrientation = new AbgOrientation();
                            }
                            input.ReadMessage(MeasuredOrientation);
                            break;
                        }
                    case 49:
                        {
                            Quality = input.ReadDouble();
                            break;
                        }
                }
            }
        }
    }
}
