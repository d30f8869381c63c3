using System.Linq;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    /// <summary>
    /// Rectangle result filled from the JSON returned by feature extraction; holds size, location,
    /// normal and tangent.
    /// </summary>
    internal class RectangleTargetResult : TargetResult
    {
        /// <summary>
        /// GE measured Rectangle length.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Length")]
        public double MeasuredLength { get; set; }

        /// <summary>
        /// GE measured Rectangle width.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Width")]
        public double MeasuredWidth { get; set; }

        /// <summary>
        /// GE measured Rectangle top location.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Location")]
        public Vector3D MeasuredPoint { get; set; }

        /// <summary>
        /// GE measured Rectangle normal.
        /// </summary>
        [GeApiOutputGeometry("Normal")]
        public Vector3D MeasuredNormal { get; set; }

        /// <summary>
        /// GE measured Rectangle tangent.
        /// </summary>
        [GeApiOutputGeometry("Tangent")]
        public Vector3D MeasuredTangent { get; set; }

        /// <summary>
        /// Sets the Rectangle target results from LibFel.
        /// </summary>
        /// <param name="json">The LibFel output.</param>
        public void FillFromLibFel(JObject json)
        {
            // Value<bool> yields false when "Success" is absent, so a reply without that key is
            // treated as a failure.
            if (json.Value<bool>("Success"))
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";

                // A missing or non-array entry becomes three NaNs, so a success result can still
                // carry undefined vectors rather than throwing.
                MeasuredPoint = new Vector3D((json["Location"] as JArray)?.Values<double>().ToArray() ?? new[] { double.NaN, double.NaN, double.NaN });
                MeasuredNormal = new Vector3D((json["Normal"] as JArray)?.Values<double>().ToArray() ??
                                new[] { double.NaN, double.NaN, double.NaN });
                MeasuredTangent = new Vector3D((json["Tangent"] as JArray)?.Values<double>().ToArray() ??
                                new[] { double.NaN, double.NaN, double.NaN });

                // Value<double> on a missing key returns 0, so an absent size reads as zero length
                // or width, not NaN.
                MeasuredLength = json.Value<double>("Length");
                MeasuredWidth = json.Value<double>("Width");
            }
            else
            {
                Success = false;
                // A failure with no "ErrorMessage" leaves Message empty rather than null.
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }
        }

        public RectangleTargetResult() : base() { }
    }
}
