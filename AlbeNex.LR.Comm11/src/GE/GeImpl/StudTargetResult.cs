using System.Linq;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    /// <summary>
    /// Stud result filled from the JSON returned by feature extraction; holds center, axis and
    /// radius.
    /// </summary>
    internal class StudTargetResult : TargetResult
    {
        /// <summary>
        /// GE measured cylinder axis location.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Location")]
        public Vector3D MeasuredCylinderCenter { get; set; }

        /// <summary>
        /// GE measured cylinder axis.
        /// </summary>
        [GeApiOutputGeometry("Axis")]
        public Vector3D MeasuredCylinderAxis { get; set; }

        /// <summary>
        /// GE measured cylinder radius.
        /// </summary>
        [LinearValue]
        [GeApiOutputGeometry("Radius")]
        public double MeasuredCylinderRadius { get; set; }

        /// <summary>
        /// Sets the Stud target results from LibFel.
        /// </summary>
        /// <param name="json">The LibFel output.</param>
        public void FillFromLibFel(JObject json)
        {
            // A missing "Success" key counts as a failure.
            if (json.Value<bool>("Success"))
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";

                // Missing vectors become NaNs while Success stays true.
                MeasuredCylinderCenter = new Vector3D((json["Location"] as JArray)?.Values<double>().ToArray() ?? new[] { double.NaN, double.NaN, double.NaN });
                MeasuredCylinderAxis = new Vector3D((json["Axis"] as JArray)?.Values<double>().ToArray() ??
                                new[] { double.NaN, double.NaN, double.NaN });

                // A missing radius reads as 0 rather than NaN.
                MeasuredCylinderRadius = json.Value<double>("Radius");
            }
            else
            {
                Success = false;
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }
        }
    }
}
