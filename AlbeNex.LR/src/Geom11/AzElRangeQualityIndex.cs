/*
 * Defines two value types that pair an azimuth, elevation and range point with extra data: one
 * adds a quality value and an integer index, the other a point spacing. Both serialize only their
 * marked properties through Newtonsoft.Json. Both can be built from their parts or from each
 * other, and both convert implicitly down to AzElRange by dropping the extra fields. Both reverse
 * their line of sight by delegating to AzElRange.FlipSight and carry the extra fields over
 * unchanged.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Geom;
using Newtonsoft.Json;
using AlbeNex.LR.Common11.Geom;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Spherical Coordindate
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Public API. Renaming will break binary compatibility.")]
    [RequiredPublicType("Required by public ScanPoint constructors and conversion operators used by public UI11 controls from Toolkit XAML.")]
    public readonly struct AzElRangeQualityIndex : IAsArray<double>
    {
        [JsonProperty]
        public double Az { get; }
        [JsonProperty]
        public double El { get; }
        [JsonProperty]
        public double Range { get; }
        [JsonProperty]
        public double Quality { get; }
        /// <summary>
        /// Stored as an int but exported as a double by Values, so a round trip through the
        /// double[] constructor gives the same integer back.
        /// </summary>
        [JsonProperty]
        public int Index { get; }
        [JsonConstructor]
        public AzElRangeQualityIndex(double az, double el, double range, double quality, int index) { Az = az; El = el; Range = range; Quality = quality; Index = index; }
        public AzElRangeQualityIndex(AzElRange aer, double quality, int index) : this(aer.Az, aer.El, aer.Range, quality, index) { }
        public AzElRangeQualityIndex(AzElRangeQuality aerq, int index) : this(aerq.Az, aerq.El, aerq.Range, aerq.Quality, index) { }
        public AzElRangeQualityIndex(AzElRangeQualityIndex aerqi) : this(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality, aerqi.Index) { }
        /// <summary>
        /// Reads the first five entries in Values order and ignores any beyond them. The index
        /// entry is cast to int, which truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        public AzElRangeQualityIndex(double[] arr) { if (arr == null) { throw new ArgumentNullException(nameof(arr)); } if (arr.Length < 5) { throw new ArgumentException("array must have length >= 5"); } Az = arr[0]; El = arr[1]; Range = arr[2]; Quality = arr[3]; Index = (int)arr[4]; }
        /// <summary>
        /// Both implicit conversions lose data: AzElRange drops Quality and Index, and
        /// AzElRangeQuality drops Index.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeQualityIndex aerqi) => new(aerqi.Az, aerqi.El, aerqi.Range);
        public static implicit operator AzElRangeQuality(AzElRangeQualityIndex aerqi) => new(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality);
        /// <summary>
        /// Allocates a new five-element array on each read, in the order the double[] constructor
        /// expects.
        /// </summary>
        public double[] Values => new[] { Az, El, Range, Quality, Index };
        /// <summary>
        /// Casts to AzElRange to reuse its FlipSight, then rebuilds with the original Quality and
        /// Index.
        /// </summary>
        public AzElRangeQualityIndex FlipSight() => new(((AzElRange)this).FlipSight(), Quality, Index);
    }

    /// <summary>
    /// Spherical Coordindate plus point spacing
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Public API. Renaming will break binary compatibility.")]
    [RequiredPublicType("Used by the LibFel C++/CLI interoperability wrapper.")]
    public struct AzElRangeSpacing
    {
        [JsonProperty]
        public double Az { get; private set; }
        [JsonProperty]
        public double El { get; private set; }
        [JsonProperty]
        public double Range { get; private set; }
        [JsonProperty]
        public double PointSpacing { get; private set; }
        [JsonConstructor]
        public AzElRangeSpacing(double az, double el, double range, double spacing) { Az = az; El = el; Range = range; PointSpacing = spacing; }
        public AzElRangeSpacing(AzElRange aer, double spacing) : this(aer.Az, aer.El, aer.Range, spacing) { }
        public AzElRangeSpacing(AzElRangeSpacing aers) : this(aers.Az, aers.El, aers.Range, aers.PointSpacing) { }
        public static implicit operator AzElRange(AzElRangeSpacing aers) => new(aers.Az, aers.El, aers.Range);
        /// <summary>
        /// Joins the four values with commas in field order. The parameterless form uses default
        /// double formatting, and the overload applies one format specifier to all four values.
        /// </summary>
        public override string ToString() => $"{Az},{El},{Range},{PointSpacing}";
        public string ToString(string formatSpecifier) => $"{Az.ToString(formatSpecifier)},{El.ToString(formatSpecifier)},{Range.ToString(formatSpecifier)},{PointSpacing.ToString(formatSpecifier)}";
    }

    internal static class AzElRangeSpacingExtension
    {
        /// <summary>
        /// Keeps PointSpacing and flips only the coordinate part through AzElRange.FlipSight.
        /// </summary>
        public static AzElRangeSpacing FlipSight(this AzElRangeSpacing p) => new(((AzElRange)p).FlipSight(), p.PointSpacing);
    }
}
