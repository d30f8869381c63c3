using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Geom11 = AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto
{
    #region struct
    #region AzElRange

    /// <summary>
    /// Spherical coordinates (Including range).
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    internal sealed class AzElRange : IMessage<AzElRange>, IMessage, IEquatable<AzElRange>, IDeepCloneable<AzElRange>, IBufferMessage
    {
        private static readonly MessageParser<AzElRange> _parser = new MessageParser<AzElRange>(() => new AzElRange());
        private UnknownFieldSet _unknownFields;

        public const int AzFieldNumber = 1;
        private double az_;
        public const int ElFieldNumber = 2;
        private double el_;
        public const int RangeFieldNumber = 3;
        private double range_;

        #region explicit cast operator
        public AzElRange(Geom11.AzElRange aer)
        {
            this.Az = aer.Az;
            this.El = aer.El;
            this.Range = aer.Range;
        }
        public static explicit operator Geom11.AzElRange(AzElRange aer)
        {
            return new Geom11.AzElRange(aer.Az, aer.El, aer.Range);
        }
        public static explicit operator Geom11.AzElRangeQuality(AzElRange aer)
        {
            return new Geom11.AzElRangeQuality(aer.Az, aer.El, aer.Range, double.NaN);
        }
        public void FromGeomAer(Geom11.AzElRange f)
        {
            this.Az = f.Az;
            this.El = f.El;
            this.Range = f.Range;
        }
        #endregion

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<AzElRange> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return AutoMeasureDataReflection.Descriptor.MessageTypes[11]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRange()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRange(AzElRange other) : this()
        {
            az_ = other.az_;
            el_ = other.el_;
            range_ = other.range_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRange Clone()
        {
            return new AzElRange(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Az
        {
            get { return az_; }
            set { az_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double El
        {
            get { return el_; }
            set { el_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Range
        {
            get { return range_; }
            set { range_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as AzElRange);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(AzElRange other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Az, other.Az)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(El, other.El)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Range, other.Range)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Az != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Az);
            if (El != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(El);
            if (Range != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Range);
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Az != 0D)
            {
                output.WriteRawTag(9);
                output.WriteDouble(Az);
            }
            if (El != 0D)
            {
                output.WriteRawTag(17);
                output.WriteDouble(El);
            }
            if (Range != 0D)
            {
                output.WriteRawTag(25);
                output.WriteDouble(Range);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Az != 0D)
            {
                size += 1 + 8;
            }
            if (El != 0D)
            {
                size += 1 + 8;
            }
            if (Range != 0D)
            {
                size += 1 + 8;
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(AzElRange other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Az != 0D)
            {
                Az = other.Az;
            }
            if (other.El != 0D)
            {
                El = other.El;
            }
            if (other.Range != 0D)
            {
                Range = other.Range;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 9:
                        Az = input.ReadDouble();
                        break;
                    case 17:
                        El = input.ReadDouble();
                        break;
                    case 25:
                        Range = input.ReadDouble();
                        break;
                }
            }
        }
    } 
    #endregion

    #region AzElRangeQuality
    /// <summary>
    /// Spherical coordinates (Including range).
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    internal sealed class AzElRangeQuality : IMessage<AzElRangeQuality>, IMessage, IEquatable<AzElRangeQuality>, IDeepCloneable<AzElRangeQuality>, IBufferMessage
    {
        private static readonly MessageParser<AzElRangeQuality> _parser = new MessageParser<AzElRangeQuality>(() => new AzElRangeQuality());
        private UnknownFieldSet _unknownFields;

        public const int AzFieldNumber = 1;
        private double az_;
        public const int ElFieldNumber = 2;
        private double el_;
        public const int RangeFieldNumber = 3;
        private double range_;
        public const int QualityFieldNumber = 4;
        private double quality_;

        #region explicit cast operator
        public AzElRangeQuality(double az, double el, double range, double quality)
        {
            this.Az = az;
            this.El = el;
            this.Range = range;
            this.Quality = quality;
        }
        public static explicit operator Geom11.AzElRange(AzElRangeQuality aer)
        {
            return new Geom11.AzElRange(aer.Az, aer.El, aer.Range);
        }
        public static explicit operator Geom11.AzElRangeQuality(AzElRangeQuality aer)
        {
            return new Geom11.AzElRangeQuality(aer.Az, aer.El, aer.Range, aer.Quality);
        }
        public void FromGeomAerq(Geom11.AzElRangeQuality f)
        {
            this.Az = f.Az;
            this.El = f.El;
            this.Range = f.Range;
            this.Quality = f.Quality;
        }
        #endregion

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<AzElRangeQuality> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return AutoMeasureDataReflection.Descriptor.MessageTypes[12]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRangeQuality()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRangeQuality(AzElRangeQuality other) : this()
        {
            az_ = other.az_;
            el_ = other.el_;
            range_ = other.range_;
            quality_ = other.quality_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRangeQuality Clone()
        {
            return new AzElRangeQuality(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Az
        {
            get { return az_; }
            set { az_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double El
        {
            get { return el_; }
            set { el_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Range
        {
            get { return range_; }
            set { range_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Quality
        {
            get { return quality_; }
            set { quality_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as AzElRangeQuality);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(AzElRangeQuality other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Az, other.Az)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(El, other.El)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Range, other.Range)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Quality, other.Quality)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Az != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Az);
            if (El != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(El);
            if (Range != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Range);
            if (Quality != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Quality);
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Az != 0D)
            {
                output.WriteRawTag(9);
                output.WriteDouble(Az);
            }
            if (El != 0D)
            {
                output.WriteRawTag(17);
                output.WriteDouble(El);
            }
            if (Range != 0D)
            {
                output.WriteRawTag(25);
                output.WriteDouble(Range);
            }
            if (Quality != 0D)
            {
                output.WriteRawTag(33);
                output.WriteDouble(Quality);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Az != 0D)
            {
                size += 1 + 8;
            }
            if (El != 0D)
            {
                size += 1 + 8;
            }
            if (Range != 0D)
            {
                size += 1 + 8;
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

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(AzElRangeQuality other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Az != 0D)
            {
                Az = other.Az;
            }
            if (other.El != 0D)
            {
                El = other.El;
            }
            if (other.Range != 0D)
            {
                Range = other.Range;
            }
            if (other.Quality != 0D)
            {
                Quality = other.Quality;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 9:
                        Az = input.ReadDouble();
                        break;
                    case 17:
                        El = input.ReadDouble();
                        break;
                    case 25:
                        Range = input.ReadDouble();
                        break;
                    case 33:
                        Quality = input.ReadDouble();
                        break;
                }
            }
        }
    } 
    #endregion

    #region AzElRangeSpacing

    /// <summary>
    /// Spherical coordinates (Including range).
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    internal sealed class AzElRangeSpacing : IMessage<AzElRangeSpacing>, IMessage, IEquatable<AzElRangeSpacing>, IDeepCloneable<AzElRangeSpacing>, IBufferMessage
    {
        private static readonly MessageParser<AzElRangeSpacing> _parser = new MessageParser<AzElRangeSpacing>(() => new AzElRangeSpacing());
        private UnknownFieldSet _unknownFields;

        public const int AzFieldNumber = 1;
        private double az_;
        public const int ElFieldNumber = 2;
        private double el_;
        public const int RangeFieldNumber = 3;
        private double range_;
        public const int PointSpacingFieldNumber = 4;
        private double pointSpacing_;

        #region explicit cast operator
        public static explicit operator Geom11.AzElRangeSpacing(AzElRangeSpacing p)
        {
            return new Geom11.AzElRangeSpacing(p.Az, p.El, p.Range, p.PointSpacing);
        }
        #endregion

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<AzElRangeSpacing> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return AutoMeasureDataReflection.Descriptor.MessageTypes[13]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRangeSpacing()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRangeSpacing(AzElRangeSpacing other) : this()
        {
            az_ = other.az_;
            el_ = other.el_;
            range_ = other.range_;
            pointSpacing_ = other.pointSpacing_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AzElRangeSpacing Clone()
        {
            return new AzElRangeSpacing(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Az
        {
            get { return az_; }
            set { az_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double El
        {
            get { return el_; }
            set { el_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Range
        {
            get { return range_; }
            set { range_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double PointSpacing
        {
            get { return pointSpacing_; }
            set { pointSpacing_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as AzElRangeSpacing);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(AzElRangeSpacing other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Az, other.Az)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(El, other.El)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Range, other.Range)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(PointSpacing, other.PointSpacing)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Az != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Az);
            if (El != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(El);
            if (Range != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Range);
            if (PointSpacing != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(PointSpacing);
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Az != 0D)
            {
                output.WriteRawTag(9);
                output.WriteDouble(Az);
            }
            if (El != 0D)
            {
                output.WriteRawTag(17);
                output.WriteDouble(El);
            }
            if (Range != 0D)
            {
                output.WriteRawTag(25);
                output.WriteDouble(Range);
            }
            if (PointSpacing != 0D)
            {
                output.WriteRawTag(33);
                output.WriteDouble(PointSpacing);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Az != 0D)
            {
                size += 1 + 8;
            }
            if (El != 0D)
            {
                size += 1 + 8;
            }
            if (Range != 0D)
            {
                size += 1 + 8;
            }
            if (PointSpacing != 0D)
            {
                size += 1 + 8;
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(AzElRangeSpacing other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Az != 0D)
            {
                Az = other.Az;
            }
            if (other.El != 0D)
            {
                El = other.El;
            }
            if (other.Range != 0D)
            {
                Range = other.Range;
            }
            if (other.PointSpacing != 0D)
            {
                PointSpacing = other.PointSpacing;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 9:
                        Az = input.ReadDouble();
                        break;
                    case 17:
                        El = input.ReadDouble();
                        break;
                    case 25:
                        Range = input.ReadDouble();
                        break;
                    case 33:
                        PointSpacing = input.ReadDouble();
                        break;
                }
            }
        }
    } 
    #endregion

    #endregion
}
