using System;
using System.Collections.Generic;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// A class for optimizing a list of points with respect to "travel time",
	/// as defined internally.
	/// </summary>
	internal class PointListOptimizer
	{
		// Observed constant angular velocity value
		private const double TravelVelocity = Math.PI / 2.0;

		// Observed constant focal motion velocity
		private const double FocalTravelVelocity = 1600000.0;

		// The factor to multiply the TravelVelocity by to get an acceleration
		private const double AccelerationFactor = 10.0;

		// The factor to multiply the FocalTravelVelocity by to get an acceleration
		private const double FocalAccelerationFactor = 10.0;

		// Sample rate variable for trapezoidal motion profile
		private const int SampleRate = 4000;

		/// <summary>
		/// The maximum time the algorithm runs before returning the most optimized candidate.
		/// </summary>
		public TimeSpan MaxTime { get; set; }

		/// <summary>
		/// Constructs an Optimizer with default values.
		/// </summary>
		/// <param name="maxTime">Maximum search time; read from the registry when not given.</param>
		public PointListOptimizer(TimeSpan? maxTime = null)
		{
			// An explicit maxTime overrides the registry value, which defaults to 10 seconds.
			MaxTime = maxTime ?? TimeSpan.FromSeconds(LRRegistry.GetRegValueDouble("GEOptimizationMaxSearchTimeHint", 10));
		}

		/// <summary>
		/// Uses a 2-opt heuristic method to determine an optimized scan path.
		/// </summary>
		/// <param name="points">AsiPoint3D list to optimize.</param>
		/// <param name="startingLocation">AsiPoint3D starting pont for optimization.</param>
		/// <param name="originalCost">Model estimate of cost of initial path.</param>
		/// <param name="optimizedCost">Model estimate of cost of optimized path.</param>
		/// <returns>An array of the indices in the new optimized path order.</returns>
		public int[] Optimize(List<AsiPoint3D> points, AsiPoint3D startingLocation, out double originalCost, out double optimizedCost)
		{
			// TravelTime, not TravelTimeConstantVel, is the cost function the search uses.
			TSP2Opt<AsiPoint3D> tsp = new TSP2Opt<AsiPoint3D>(TravelTime, MaxTime);
			return tsp.Optimize(points, startingLocation, out originalCost, out optimizedCost);
		}

		/// <summary>
		/// Calculates the angle between two AsiPoint3D points from the origin.
		/// </summary>
		/// <param name="pt1">AsiPoint3D start point.</param>
		/// <param name="pt2">AsiPoint3D end point.</param>
		/// <returns>The angle between the azimuth/elevation vectors.</returns>
		protected virtual double AngleBetween(AsiPoint3D pt1, AsiPoint3D pt2)
		{
			// Angles are measured from the origin of the instrument frame, so the point
			// coordinates must be in that frame.
			AsiVector3D vec1 = new AsiVector3D(AsiPoint3D.Origin, pt1);
			AsiVector3D vec2 = new AsiVector3D(AsiPoint3D.Origin, pt2);
			return vec1.AngleBetween(vec2);
		}

		/// <summary>
		/// Calculates the travel time for the measured point in two dimensions.
		/// This method assumes constant velocity, and therefore is not used in optimization.
		/// </summary>
		/// <param name="pt1">AsiPoint3D start point.</param>
		/// <param name="pt2">AsiPoint3D end point.</param>
		/// <returns>The travel time to go between the two points.</returns>
		protected virtual double TravelTimeConstantVel(AsiPoint3D pt1, AsiPoint3D pt2)
		{
			AzElRange ar1 = pt1.ToAzElRange();
			AzElRange ar2 = pt2.ToAzElRange();
			double azDif = Math.Abs(ar1.Az - ar2.Az);
			double elDif = Math.Abs(ar1.El - ar2.El);
			// Uses the larger of the az and el differences because the axes move together; for 0.5
			// rad and 0.2 rad the result is 0.5/(π/2) ≈ 0.32 s.
			return Math.Max(azDif, elDif) / TravelVelocity;
		}

		/// <summary>
		/// Converts a range to its corresponding positioner value in counts.
		/// </summary>
		/// <param name="range">Range value.</param>
		/// <returns>Listed value in counts;</returns>
		private double RangeToCounts(double range)
		{
			// Range moves are costed in counts, so rgDif below is compared with the focal
			// constants in counts.
			return (170170.0 / (0.28 + range)) + 4975.0; // counts
		}

		/// <summary>
		/// Calculates the travel time for the measured point in three dimensions.
		/// This method computes a trapezoidal motion profile and estimates appropriate
		/// time based upon the number of samples and the segment distance.
		/// </summary>
		/// <param name="pt1">AsiPoint3D start point.</param>
		/// <param name="pt2">AsiPoint3D end point.</param>
		/// <returns>The travel time to go between the two points.</returns>
		protected virtual double TravelTime(AsiPoint3D pt1, AsiPoint3D pt2)
		{
			AzElRange ar1 = pt1.ToAzElRange();
			AzElRange ar2 = pt2.ToAzElRange();

			double azDif = Math.Abs(ar1.Az - ar2.Az);
			double elDif = Math.Abs(ar1.El - ar2.El);
			double rgDif = Math.Abs(RangeToCounts(ar1.Range) - RangeToCounts(ar2.Range));

			// Create angular velocity and acceleration values for az/el angular movements.
			double V = TravelVelocity / SampleRate;
			// V ≈ 3.93e-4 rad per sample and A ≈ 9.8e-7 rad per sample², so V/A = 400 samples to
			// reach speed.
			double A = AccelerationFactor * V / SampleRate; //10x jump

			// Calculate the number of samples to traverse.
			double azRampTime, elRampTime;
			// Moves above 0.1·(π/2) ≈ 0.157 rad reach full speed. For 0.5 rad this gives
			// round(0.5/3.93e-4) + 400 = 1673 samples, about 0.42 s.
			if (azDif > (TravelVelocity * 0.1))
			{
				double SSinV = Math.Floor(V / A);
				azRampTime = Math.Round(azDif / V) + SSinV;
			}
			else
			{
				// Short moves are a triangle profile, 2√(d/A). For 0.01 rad this gives 2√(10186) ≈
				// 202 samples, about 0.05 s.
				azRampTime = Math.Round(2 * Math.Sqrt(azDif / A));
			}
			if (elDif > (TravelVelocity * 0.1))
			{
				double SSinV = Math.Floor(V / A);
				elRampTime = Math.Round(elDif / V) + SSinV;
			}
			else
			{
				elRampTime = Math.Round(2 * Math.Sqrt(elDif / A));
			}

			// Create velocity and acceleration values for ranging linear movements.
			V = FocalTravelVelocity / SampleRate;
			// Focal V = 400 counts per sample and A = 1 count per sample², so the ramp is also 400
			// samples, and the full-speed threshold is 160000 counts.
			A = FocalAccelerationFactor * V / SampleRate; //10x jump

			// Calculate the number of samples to traverse.
			double rgRampTime;
			if (rgDif > (FocalTravelVelocity * 0.1))
			{
				double SSinV = Math.Floor(V / A);
				rgRampTime = Math.Round(rgDif / V) + SSinV;
			}
			else
			{
				// A difference of 10000 counts gives 2√10000 = 200 samples.
				rgRampTime = Math.Round(2 * Math.Sqrt(rgDif / A));
			}

			// The time is the highest ramp count of the three motion profiles, and set a minimum window of 5 mS.
			return Math.Max(Math.Max(Math.Max(azRampTime, elRampTime), rgRampTime) / SampleRate, 0.005);
		}

	}
}
