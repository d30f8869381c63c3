namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Finds the center, depth and radius of a hole
    /// </summary>
    internal interface IRobustHoleAction : IAction
    {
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
        /// Nominal radius of hole
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }


        /// <summary>
        /// Specifies the diameter of a circle to return a planar intersection in the reference arm frame.
        /// </summary>
        [Mv200]
        [Mv300]
        double ClearanceZone { get; set; }


        /// <summary>
        /// Horizontal scan lines that comprise the intersecting plane scan. 
        /// </summary>
        [Mv200]
        [Mv300]
        int ScanLines { get; set; }

        /// <summary>
        /// Stacking
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }

        /// <summary>
        /// Target angular separation between points on each line [degrees]
        /// </summary>
        [Mv200]
        [Mv300]
        double PointSpacing { get; set; }

        /// <summary>
        /// (used to reject points near the chamfer.)
        /// This should be utilized to help the scanner focus on the area near the hole’s depth and the wall. This significantly speeds up the measurement
        /// (By not utilizing it, it can take up to a minute to scan a hole. By narrow the search area, we can sometimes half that time to calculate.)
        /// Note – do not set this number too narrow or you may miss the desired range along the hole and cause the measurement to fail.
        /// </summary>
        [Mv200]
        [Mv300]
        double ScanQualityThreshold { get; set; }

        /// <summary>
        /// Defines the edge chamfer of a hole in inches (in addition to the overall radius of the ring).
        /// </summary>
        [Mv200]
        [Mv300]
        double ChamferEdge { get; set; }

        /// <summary>
        /// Number of sphere fit iterations
        /// Set this higher if have a very bad initial guess, such as a bent hole.
        /// Setting this higher may help measurement converge on a non circular hole, but can significantly increase measurement
        /// time in some cases.
        /// </summary>
        [Mv200]
        [Mv300]
        int SphereIterations { get; set; }

        /// <summary>
        /// (-1 – disable plane fit. Value above 0 – turn plane fit on at this many points per scan)
        /// </summary>
        [Mv200]
        [Mv300]
        int MinimumPlaneFitPoints { get; set; }

        /// <summary>
        /// Allowed deviation from fit plane for plane fit and defines the iterations
        /// </summary>
        [Mv200]
        [Mv300]
        double AllowedDeviationFromFitPlane { get; set; }

        /// <summary>
        /// Defines the circular convergence threshold for the resulting fit sphere.
        ///
        /// Example: if you an original guess of .5 for your radius and set the threshold to .05, then it will only stop iterating once the sphere/circle
        /// approach .05 from the original deviation. .45 measure deviation for next iteration and go from there. The measurement wants to see how the circle is
        /// over-time apposed to iteration by iteration.
        /// </summary>
        [Mv200]
        [Mv300]
        double ConvergenceThreshold { get; set; }

        /// <summary>
        /// Number of standard deviations away from a sphere/circular fit where the scanner will reject the data. 2 equals 95% of the data.
        /// </summary>
        [Mv200]
        [Mv300]
        double NbSigmaCircleFitRejection { get; set; }

        /// <summary>
        /// A percentage (0 – 1) defining the maximum angle (in perspective to the nominal center) where the points to use to fit the hole are keep and use and where points are reject.
        /// The purpose of this value is to further trim the results to focus on the area of the hole as the scanner will sometimes return
        /// points from the chamfer depth of the surrounding area depending on the age of the hole, the size and condition of the probe,
        /// the expected chatter and age of the surface or plane being scanned, the number of scan iterations, the amount of desired points per scan,
        /// and the dimensions of the desired scan search area.
        /// </summary>
        [Mv200]
        [Mv300]
        double AngleToNominalRejection { get; set; }

        /// <summary>
        /// Guess at the radius.  Depending on how much you believe the static radius (if given,) the scanner will scan this amount of space around
        /// the nominal location to find the hole center and depth.
        ///
        /// NOTE: For speed, we allow the word guess only as this does require several iterations to reach converge and should only be used if your
        /// lack of detailed knowledge about the hole radius or if you have a bent hole such as a cum hole.
        /// </summary>
        [Mv200]
        [Mv300]
        double RadiusFactor { get; set; }

        /// <summary>
        /// Point count used with the threshold settings of the hole fit.
        /// </summary>
        int PointsInThreshold { get; set; }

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
        /// When true, the hole measurement also measures the surrounding plane.
        /// </summary>
        [Mv200]
        [Mv300]
        bool MeasurePlane { get; set; }

        /// <summary>
        /// Determines if the scanner will discard data deeper into the hole for shallow holes if the wall of the hole from entrance of the hole to four (4) ish inches is continuous (not beveled,) if SET TO FALSE, the hole depth result will be unreliable for true holes (True hole is not a cylinder.)
        /// </summary>
        bool EnableShiftFilter { get; set; }

        /// <summary>
        /// Threshold for the shift filter; it has effect only when EnableShiftFilter is true.
        /// </summary>
        double ShiftWallThreshold { get; set; }

        /// <summary>
        /// Weight for wall points; NonWallWeightFactor is the matching weight for non-wall points.
        /// </summary>
        double WallWeightFactor { get; set; }

        /// <summary>
        /// (N/A to MV400) Creates a more aggressive scan to defocus the camera in the first 10% of the scan
        /// </summary>
        int WallShiftCount { get; set; }

        /// <summary>
        /// Together with NonWallShiftCount, this mirrors the wall settings for points outside the
        /// wall.
        /// </summary>
        double NonWallWeightFactor { get; set; }

        /// <summary>
        /// Counterpart of WallShiftCount for points outside the wall.
        /// </summary>
        int NonWallShiftCount { get; set; }

        /// <summary>
        /// Defines the required depth of plane intersection in inches.
        /// Suggest less then the deepest point of your shallowest hole (default: .10 inch/3 thousanth).
        /// </summary>
        double Penetration { get; set; }
    }
}
