using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Geom;
using Newtonsoft.Json;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Spherical coordinate: azimuth and elevation in radians and range. Front sight has cos(El) >= 0;
    /// the same direction seen in back sight has its azimuth turned by π and El = -π - El.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Public API.")]
    [RequiredPublicType("Required by public ScanPoint constructors and conversion operators used by public UI11 controls from Toolkit XAML.")]
    public readonly struct AzElRange : IAsArray<double>
    {
        [JsonProperty]
        public double Az { get; }
        [JsonProperty]
        public double El { get; }
        [JsonProperty]
        public double Range { get; }

        public static readonly AzElRange Origin = new(0.0, 0.0, 0.0);
        public static readonly AzElRange Invalid = new(double.NaN, double.NaN, double.NaN);

        [JsonConstructor]
        public AzElRange(double az, double el, double range) { Az = az; El = el; Range = range; }
        public AzElRange(AzElRange other) : this(other.Az, other.El, other.Range) { }
        public AzElRange(Vector3D pt) : this(pt.ToAzElRange()) { }

        /// <summary>
        /// Reads Az, El and Range from the first three elements; further elements are ignored.
        /// </summary>
        public AzElRange(double[] arr)
        {
            if (arr == null) throw new ArgumentNullException(nameof(arr));
            if (arr.Length < 3) throw new ArgumentException("array must have length >= 3");
            Az = arr[0]; El = arr[1]; Range = arr[2];
        }

        public double[] Values => new[] { Az, El, Range };

        public bool IsBackSight => Math.Cos(El) < 0;

        public bool IsValid() => double.IsFinite(Az) && double.IsFinite(El) && double.IsFinite(Range);

        /// <summary>
        /// Y is up, Z lies along Az 0 and positive Az turns toward -X (the inverse of
        /// <see cref="Vector3D.ToAzElRange"/>).
        /// </summary>
        public Vector3D ToPoint3D()
        {
            var xzProj = Range * Math.Cos(El);
            return new Vector3D(-xzProj * Math.Sin(Az), Range * Math.Sin(El), xzProj * Math.Cos(Az));
        }

        /// <summary>
        /// The same direction in the other sight.
        /// </summary>
        public AzElRange FlipSight() => new(Az + (Az < 0 ? Math.PI : -Math.PI), -Math.PI - El, Range);

        public AzElRange ToFrontSight(bool condition = true) => condition && IsBackSight ? FlipSight() : this;

        public AzElRange ToBackSight(bool condition = true) => condition && !IsBackSight ? FlipSight() : this;

        /// <summary>
        /// 3D distance between the two points.
        /// </summary>
        public double DistanceTo(AzElRange other) => ToPoint3D().DistanceTo(other.ToPoint3D());

        /// <summary>
        /// Angle between the two directions, whatever the ranges.
        /// </summary>
        public double AngleTo(AzElRange other) =>
            new AzElRange(Az, El, 1.0).ToPoint3D().AngleTo(new AzElRange(other.Az, other.El, 1.0).ToPoint3D());

        public override string ToString() => $"{Az},{El},{Range}";

        public string ToString(string format) =>
            $"{Az.ToString(format, CultureInfo.InvariantCulture)},{El.ToString(format, CultureInfo.InvariantCulture)},{Range.ToString(format, CultureInfo.InvariantCulture)}";
    }

    /// <summary>
    /// Spherical coordinate with a measurement quality.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Public API.")]
    [RequiredPublicType("Required by public ScanPoint constructors and conversion operators used by public UI11 controls from Toolkit XAML.")]
    public readonly struct AzElRangeQuality : IAsArray<double>
    {
        [JsonProperty]
        public double Az { get; }
        [JsonProperty]
        public double El { get; }
        [JsonProperty]
        public double Range { get; }
        [JsonProperty]
        public double Quality { get; }

        public static readonly AzElRangeQuality Invalid = new(double.NaN, double.NaN, double.NaN, double.NaN);

        [JsonConstructor]
        public AzElRangeQuality(double az, double el, double range, double quality) { Az = az; El = el; Range = range; Quality = quality; }
        public AzElRangeQuality(AzElRange aer, double quality) : this(aer.Az, aer.El, aer.Range, quality) { }
        public AzElRangeQuality(AzElRangeQuality aerq) : this(aerq.Az, aerq.El, aerq.Range, aerq.Quality) { }

        public AzElRangeQuality(double[] arr)
        {
            if (arr == null) throw new ArgumentNullException(nameof(arr));
            if (arr.Length < 4) throw new ArgumentException("array must have length >= 4");
            Az = arr[0]; El = arr[1]; Range = arr[2]; Quality = arr[3];
        }

        public double[] Values => new[] { Az, El, Range, Quality };

        public bool IsBackSight => ((AzElRange)this).IsBackSight;

        /// <summary>
        /// Valid when the position is finite; the quality is not judged here.
        /// </summary>
        public bool IsValid() => ((AzElRange)this).IsValid();

        public Vector3D ToPoint3D() => ((AzElRange)this).ToPoint3D();

        public AzElRangeQuality FlipSight() => new(((AzElRange)this).FlipSight(), Quality);

        /// <summary>
        /// Drops Quality.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeQuality aerq) => new(aerq.Az, aerq.El, aerq.Range);

        public override string ToString() => $"{Az},{El},{Range},{Quality}";
    }

    /// <summary>
    /// Spherical coordinate with the focus position in counts. A focus of Int32.MinValue means "no
    /// focus"; a NaN range with a focus means the range was given as raw counts.
    /// </summary>
    internal readonly struct AzElRangeFocus
    {
        public double Az { get; }
        public double El { get; }
        public double Range { get; }
        public int Focus { get; }

        public AzElRangeFocus(double az, double el, double range, int focus) { Az = az; El = el; Range = range; Focus = focus; }

        /// <summary>
        /// Focus counts fitted from the range through the focus constants; a NaN range has no focus.
        /// </summary>
        public AzElRangeFocus(double az, double el, double range, double[] focusConstants)
            : this(az, el, range, double.IsNaN(range) ? int.MinValue : Geom11.Range.RgToCnt(range, focusConstants)) { }

        /// <summary>
        /// A position given by focus counts only: the range is unknown (NaN).
        /// </summary>
        public AzElRangeFocus(double az, double el, int focus) : this(az, el, double.NaN, focus) { }

        public AzElRangeFocus(AzElRange aer, double[] focusConstants) : this(aer.Az, aer.El, aer.Range, focusConstants) { }

        public AzElRangeFocus(AzElRange aer, int focus) : this(aer.Az, aer.El, aer.Range, focus) { }

        public static explicit operator AzElRange(AzElRangeFocus aerf) => new(aerf.Az, aerf.El, aerf.Range);

        public override string ToString() => $"{Az},{El},{Range},{Focus}";
    }
}
