using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Base of the geometric features (point, line, plane, circle, sphere, cylinder, cone):
	/// each can be fitted to points by least squares and measures its distance to a point.
	/// </summary>
	[Serializable]
	internal abstract class GeomBase
	{
		/// <summary>
		/// Fits this feature to the points; stats and errs, when given, receive the distances
		/// of the points to the fitted feature.
		/// </summary>
		/// <returns>True if the fit succeeded.</returns>
		public abstract bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN errs);

		/// <summary>
		/// Fits this feature to the points without recording per-point errors.
		/// </summary>
		public bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats = null)
		{
			return LeastSquares(pts, stats, null);
		}

		/// <summary>
		/// True if the feature is well defined.
		/// </summary>
		public abstract bool IsValid();

		/// <summary>
		/// Unsigned distance from the feature to a point.
		/// </summary>
		public abstract double Distance(AsiPoint3D pt);

		/// <summary>
		/// The point of the feature nearest to pt.
		/// </summary>
		public abstract AsiPoint3D ClosestPoint(AsiPoint3D pt);

		/// <summary>
		/// Records the distance of each point to this feature: stats is reset and given every
		/// distance, errs is resized to one element per point. Either may be null.
		/// </summary>
		public void FillLeastSquaresStats(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN errs)
		{
			if (stats != null)
			{
				stats.Reset();
			}
			if (errs != null)
			{
				errs.SetDimension(pts.Count);
			}
			for (int i = 0; i < pts.Count; i++)
			{
				double d = Distance(pts[i]);
				if (stats != null)
				{
					stats.AddValue(d);
				}
				if (errs != null)
				{
					errs[i] = d;
				}
			}
		}
	}
}
