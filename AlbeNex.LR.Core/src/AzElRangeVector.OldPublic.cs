using System;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
	/// <summary>
	/// The vector format is part of an ASI standard format (not to go into a generic Math library)
	/// </summary>
	#region Class - AzElRangeVector
	public class AzElRangeVector
	{
		#region Member data and default values
		//member data
		public AzElRange Point; // Point1 or A
		public AzElRange Point2; // Point2 or B
		#endregion

		#region Constructors, Property and Initialization (Set, Add, Subtract)
		/// <summary>
		/// The point pair is start and end. The cartesian direction is Point2 minus Point.
		/// </summary>
		public AzElRangeVector()
		{
			Point = new AzElRange();
			Point2 = new AzElRange();
		}

		/// <summary>
		/// Constructor to initialize pt1 (start) and pt2 (end)
		/// </summary>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		public AzElRangeVector(AzElRange pt1, AzElRange pt2)
		{
			Point = pt1;
			Point2 = pt2;
		}

		/// <summary>
		/// Constructor to convert from a point and a vector (both 
		/// kept in XYZ cartesian coordinates) into az, el,range point
		/// and az,el,range pair (i.e. vector pointing to a point +
		/// the direction)
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="vec"></param>
		public AzElRangeVector(AsiPoint3D pt, AsiVector3D vec)
		{
			Point =  new AzElRange(pt);
			// The end point is stored as a position (the start plus the vector), not as a
			// direction, so both ends convert through the same AzElRange path.
			Point2 = new AzElRange(pt+vec);
		}

		/// <summary>
		/// Returns the XYZ cartesian point corresponding to point 1
		/// </summary>
		public AsiPoint3D XYZ
		{
			get
			{
				return Point.ToAsiPoint3D();
			}
		}

		/// <summary>
		/// Returns the IJK cartesian (unit) vector corresponding to point 1 and 2
		/// </summary>
		public AsiVector3D IJK
		{
			get
			{
				// The vector runs from point 1 to point 2; whether it is normalized depends on
				// that AsiVector3D constructor.
				return new AsiVector3D(XYZ, Point2.ToAsiPoint3D());
			}
		}

		/// <summary>
		/// Sets the point and the point at the end of the direction
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="vec"></param>
		public void Set(AsiPoint3D pt, AsiVector3D vec)
		{
			Point.Set(pt);
			Point2.Set(pt+vec);
		}

		#endregion
	}
	#endregion

	#region Class - AzElRangeVectorQuality
	/// <summary>
	/// Quality starts as NaN, meaning not set, unlike AzElRangeQuality, which starts at 0.
	/// </summary>
	public class AzElRangeVectorQuality: AzElRangeVector
	{
		// quality value
		public double Quality = Double.NaN;

		#region Constructors
		public AzElRangeVectorQuality()
		{
			Point  = new AzElRange();
			Point2 = new AzElRange();
		}

		public AzElRangeVectorQuality(AzElRange pt1, AzElRange pt2, double qual):base()
		{
			Point = pt1;
			Point2 = pt2;
			Quality = qual;
		}

		public AzElRangeVectorQuality(AsiPoint3D pt, AsiVector3D vec, double qual) : base()
		{
			Point = new AzElRange(pt);
			Point2 = new AzElRange(pt+vec);

			Quality = qual;
		}

		#endregion
	} // End Class - AzElRangeVectorQuality
	#endregion
}
