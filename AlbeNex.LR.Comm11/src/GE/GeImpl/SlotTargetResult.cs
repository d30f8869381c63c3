using System.Linq;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    /// <summary>
    /// Slot result filled from the JSON returned by feature extraction; holds size, location,
    /// normal and tangent.
    /// </summary>
    internal class SlotTargetResult : TargetResult
    {
        /// <summary>
        /// GE measured Slot length.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Length")]
        public double MeasuredLength { get; set; }

        /// <summary>
        /// GE measured Slot width.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Width")]
        public double MeasuredWidth { get; set; }

        /// <summary>
        /// GE measured Slot location.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Location")]
        public Vector3D MeasuredPoint { get; set; }

        /// <summary>
        /// GE measured Slot normal.
        /// </summary>
        [GeApiOutputGeometry("Normal")]
        public Vector3D MeasuredNormal { get; set; }

        /// <summary>
        /// GE measured Slot tangent.
        /// </summary>
        [GeApiOutputGeometry("Tangent")]
        public Vector3D MeasuredTangent { get; set; }

        /// <summary>
        /// Sets the Slot target results from LibFel.
        /// </summary>
        /// <param name="json">The LibFel output.</param>
        public void FillFromLibFel(JObject json)
        {
            // A missing "Success" key reads as false, so the reply counts as a failure.
            if (json.Value<bool>("Success"))
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";

                // Missing vectors become three NaNs; the result is still marked successful.
                MeasuredPoint = new Vector3D((json["Location"] as JArray)?.Values<double>().ToArray() ?? new[] { double.NaN, double.NaN, double.NaN });
                MeasuredNormal = new Vector3D((json["Normal"] as JArray)?.Values<double>().ToArray() ??
                                new[] { double.NaN, double.NaN, double.NaN });
                MeasuredTangent = new Vector3D((json["Tangent"] as JArray)?.Values<double>().ToArray() ??
                                new[] { double.NaN, double.NaN, double.NaN });

                // A missing length or width reads as 0 rather than NaN.
                MeasuredLength = json.Value<double>("Length");
                MeasuredWidth = json.Value<double>("Width");
            }
            else
            {
                Success = false;
                // With no error text, Message is empty rather than null.
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }

        }

        public SlotTargetResult() : base() { }
    }
}
