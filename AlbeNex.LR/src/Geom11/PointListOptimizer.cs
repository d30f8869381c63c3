using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Performs TSP optimization to determine an optimized order of scan points to minimize
    /// travel time from one point to the next.
    /// </summary>
    internal class PointListOptimizer
    {
        /// <summary>
        /// The axis speed in radians per second, and the speed in counts per second for the focus.
        /// </summary>
        private const double TravelVelocity = Math.PI / 2;

        private const double FocalTravelVelocity = 400e3;

        private const double AccelerationFactor = 10;

        private const double FocalAccelerationFactor = 10;

        private const int SampleRate = 4000;

        /// <summary>
        /// Gets or sets maximum time allowed to run search before aborting
        /// </summary>
        public TimeSpan MaxTime { get; set; }

        /// <summary>
        /// Creates new instance.
        /// If <paramref name="maxTime"/> is null, a default value of 10 seconds is used.
        /// </summary>
        /// <param name="maxTime">Maximum time allowed to find a suboptimal solution.</param>
        public PointListOptimizer(TimeSpan? maxTime = null)
        {
            MaxTime = maxTime ?? TimeSpan.FromSeconds(10);
        }

        /// <summary>
        /// Reorders provided array of points to minimize travel time from one point to the next.
        /// Returns an an array of sub-optimal indices into <paramref name="points"/> representing 
        /// the new ordering to be used.
        /// </summary>
        /// <param name="points">List of target points to reorder.</param>
        /// <param name="startingLocation">Current location of the tracker.</param>
        /// <param name="originalCost">Travel time while using initial order.</param>
        /// <param name="optimizedCost">Travel time while using optimized order.</param>
        /// <remarks>
        /// <paramref name="points"/> are assumed to consist of azimuth, elevation and range values only!
        /// Any quality values are not taken into account!
        /// </remarks>
        public int[] Optimize(List<Vector3D> points, Vector3D startingLocation, out double originalCost, out double optimizedCost)
        {
            // The TravelTime model is used as the edge cost, so the stated costs are in seconds.
            var tsp = new Tsp2Opt<Vector3D>(TravelTime, MaxTime);
            return tsp.Optimize(points, startingLocation, out originalCost, out optimizedCost);
        }

        /// <summary>
        /// Returns the angle between two points.
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        protected virtual double AngleBetween(Vector3D pt1, Vector3D pt2)
        {
            return pt1.AngleTo(pt2);
        }

        /// <summary>
        /// Travel time between two points at constant angular velocity.
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        protected virtual double TravelTimeConstantVel(Vector3D pt1, Vector3D pt2)
        {
            var pt1Aer = pt1.ToAzElRange();
            var pt2Aer = pt2.ToAzElRange();

            var distAz = Math.Abs(pt1Aer.Az - pt2Aer.Az);
            var distEl = Math.Abs(pt1Aer.El - pt2Aer.El);

            return Math.Max(distAz, distEl) / TravelVelocity;
        }

        private double RangeToCounts(double range)
        {
            // This uses the same focus formula as Range.RgToCnt with the default constants, but
            // here the result is not truncated to an int.
            return -51000 / (-0.092 + range) + 130500;
        }

        /// <summary>
        /// Travel time between two points, taking acceleration of the axes and the focus into account.
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        protected virtual double TravelTime(Vector3D pt1, Vector3D pt2)
        {
            var pt1Aer = pt1.ToAzElRange();
            var pt2Aer = pt2.ToAzElRange();

            var distAz = Math.Abs(pt1Aer.Az - pt2Aer.Az);
            var distEl = Math.Abs(pt1Aer.El - pt2Aer.El);
            var distFo = Math.Abs(RangeToCounts(pt1Aer.Range) - RangeToCounts(pt2Aer.Range));

            // velocity per sample
            var travelVelocity = TravelVelocity / SampleRate;

            var angularAccelerationConstant = AccelerationFactor * travelVelocity / SampleRate;

            double azSamples, elSamples, rgSamples;

            // Moves longer than pi/20 rad are modeled as accelerating and then cruising. Shorter
            // moves are modeled as triangular, taking 2*sqrt(d/a) samples.
            if (distAz > Math.PI / 20)
            {
                var azNs = Math.Floor(travelVelocity / angularAccelerationConstant);
                azSamples = Math.Round(distAz / travelVelocity) + azNs;
            }
            else
            {
                azSamples = Math.Round(2 * Math.Sqrt(distAz / angularAccelerationConstant));
            }

            if (distEl > Math.PI / 20)
            {
                var elNs = Math.Floor(travelVelocity / angularAccelerationConstant);
                elSamples = Math.Round(distEl / travelVelocity) + elNs;
            }
            else
            {
                elSamples = Math.Round(2 * Math.Sqrt(distEl / angularAccelerationConstant));
            }

            // The focus velocity here is set locally to 100 counts per sample; FocalTravelVelocity
            // is not used.
            double focalVelocity = 100;
            var focalAccelerationConstant = FocalAccelerationFactor * focalVelocity / SampleRate;

            // Focus moves larger than 40000 counts reach cruise speed; smaller moves use the
            // triangular profile.
            if (distFo > 40000)
            {
                var focalNs = Math.Floor(focalVelocity / focalAccelerationConstant);
                rgSamples = Math.Round(distFo / focalVelocity) + focalNs;
            }
            else
            {
                rgSamples = Math.Round(2 * Math.Sqrt(distFo / focalAccelerationConstant));
            }

            // The slowest of the three axes sets the travel time, with a floor of 5 ms for every
            // move.
            return Math.Max(Math.Max(Math.Max(azSamples, elSamples), rgSamples) / SampleRate, 0.005);
        }
    }
}
