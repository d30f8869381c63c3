namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes the circle scanning 
    /// </summary>
    internal interface ICircleScanAction : IAction
    {
        /// <summary>
        /// Describes the minimum acceptable measurement quality. Points below this limit will not be returned.
        /// </summary>
        double RequiredQuality { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Nominal X-Coordinate in Sphere reference Frame
        /// </summary>
        [Mv200]
        [Mv300]
        double X { get; set; }

        /// <summary>
        /// Nominal Y-Coordinate in Sphere reference Frame
        /// </summary>
        [Mv200]
        [Mv300]
        double Y { get; set; }

        /// <summary>
        /// Nominal Z-Coordinate in Sphere reference Frame
        /// </summary>
        [Mv200]
        [Mv300]
        double Z { get; set; }

        /// <summary>
        /// Nominal I-Coordinate in Sphere reference Frame
        /// </summary>
        [Mv200]
        [Mv300]
        double I { get; set; }

        /// <summary>
        /// Nominal J-Coordinate in Sphere reference Frame
        /// </summary>
        [Mv200]
        [Mv300]
        double J { get; set; }

        /// <summary>
        /// Nominal K-Coordinate in Sphere reference Frame
        /// </summary>
        [Mv200]
        [Mv300]
        double K { get; set; }


        /// <summary>
        /// Nominal radius of circle scan
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }


        /// <summary>
        /// Target angular separation between points on each line [degrees]
        /// </summary>
        [Mv200]
        [Mv300]
        double PointSpacing { get; set; }


        /// <summary>
        /// Target Angular separation between scan lines that represent the distance between any two lines at equal division of ring.
        /// </summary>
        [Mv200]
        [Mv300]
        double AngleCompare { get; set; }

        /// <summary>
        /// (Optional)  Optionally skews the ring inboard or outboard such that the points along the outside or inside edge of the radius are coplanar.
        ///
        /// Example:  Hole Inspection
        ///
        /// A 1" hole would have an radius of 0.5 inches.  A value of .25 inches would skew the ring such that the outer radius of the ring has a radius of 0.75, and the inner radius has a radius of 0.25.
        ///
        /// (Keep in mind that while the measurement points are ON a radius, the listed center and radius are still that of the hole.)
        /// </summary>
        [Mv200]
        [Mv300]
        double OuterCoverage { get; set; }


        /// <summary>
        /// Number of lines to drag through due to circular target
        /// </summary>
        [Mv200]
        [Mv300]
        int LineCount { get; set; }


        /// <summary>
        /// Requested number of records to accumulate for each measurement.
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }

        /// <summary>
        /// Requested number of records to decimate for each measurement.
        /// </summary>
        [Mv200]
        [Mv300]
        int Decimation { get; set; }

        /// <summary>
        /// Set to true to turn Doppler discrimination on
        /// </summary>
        [Mv200]
        [Mv300]
        bool Doppler { get; set; }

        /// <summary>
        /// Maximum deviation from profile/plane.
        /// Requests a digital filtering of data points that fall outside a defined profile/plane.
        /// Specifies the closeness of the profile such that the overall count of individual measurement points is significantly reduced.
        /// </summary>
        [Mv200]
        [Mv300]
        double AllowedDepth { get; set; }

        /// <summary>
        /// (used to reject points near the chamfer.)
        /// Defines the edge chamfer of a hole in inches (in addition to the overall radius of the ring).
        /// Given a requested radius and a chamfer, the profile will include the data points from the chamfer and the countersink.
        ///
        /// The largest ring size would be defined by Requested Radius + Chamfer Depth.
        /// </summary>
        [Mv200]
        [Mv300]
        double ChamferEdge { get; set; }

        /// <summary>
        /// True to find surfaces along the perimeter of a hole.
        /// False to stay near the requested nominal
        /// </summary>
        [Mv200]
        [Mv300]
        bool HoleSearch { get; set; }

        /// <summary>
        /// Represent the noise level that LR2 is subjected to when LR2 is measuring. (Default: 5000)
        ///
        /// Set higher for more difficult target surfaces.
        /// </summary>
        [Mv200]
        [Mv300]
        double ReflectionNoiseFloor { get; set; }
    }
}
