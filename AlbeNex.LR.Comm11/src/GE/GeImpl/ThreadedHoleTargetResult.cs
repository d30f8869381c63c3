using System.Linq;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    /// <summary>
    /// Target Results from a Threaded Hole target type.
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Comm11.IGeTargetResult" />
    internal class ThreadedHoleTargetResult : TargetResult
    {
        /// <summary>
        /// Gets the measured cylinder center.
        /// </summary>
        /// <value>
        /// The measured cylinder center.
        /// </value>
        [LinearValue]
        [GeApiOutputGeometry("Location")]
        public Vector3D MeasuredCylinderCenter { get; set; }

        /// <summary>
        /// Gets the measured cylinder axis.
        /// </summary>
        /// <value>
        /// The measured cylinder axis.
        /// </value>
        [GeApiOutputGeometry("Axis")]
        public Vector3D MeasuredCylinderAxis { get; set; }

        /// <summary>
        /// Gets the measured cylinder radius.
        /// </summary>
        /// <value>
        /// The measured cylinder radius.
        /// </value>
        [LinearValue]
        [GeApiOutputGeometry("Radius")]
        public double MeasuredCylinderRadius { get; set; }

        /// <summary>
        /// Sets Success and Message from the reply's "Success" flag, filling geometry only on
        /// success.
        /// </summary>
        public void FillFromLibFel(JObject json)
        {
            // A missing "Success" key reads as false, so the reply is treated as a failure.
            bool success = json.Value<bool>("Success");
            if (success)
            {
                Success = true;
                Message = $"Measured target '{TargetName}'";

                JArray? coordinates = json["Location"] as JArray;
                // A missing or non-array "Location" gives a NaN centre rather than an exception,
                // so callers see success with an unusable value.
                double[] coordinatesArray = coordinates?.Values<double>().ToArray() ?? [double.NaN, double.NaN, double.NaN];
                MeasuredCylinderCenter = new Vector3D(coordinatesArray);

                JArray? axis = json["Axis"] as JArray;
                // Same fallback as the centre: an absent axis becomes three NaN components.
                double[] axisArray = axis?.Values<double>().ToArray() ?? [double.NaN, double.NaN, double.NaN];
                MeasuredCylinderAxis = new Vector3D(axisArray);

                // Value<double> throws if "Radius" is missing; the array fields above tolerate
                // absence, this one does not.
                MeasuredCylinderRadius = json.Value<double>("Radius");
            }
            else
            {
                Success = false;
                // Failure keeps the geometry properties at their previous values; only Success and
                // Message change.
                Message = json.Value<string>("ErrorMessage") ?? string.Empty;
            }
        }
    }
}
