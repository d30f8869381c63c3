namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes an edge measurement
    /// </summary>
    internal interface IEdgeSearchAction : IAction
    {
        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Start Edge Range in the tracker reference frame
        /// </summary>
        double Range1 { get; set; }
        /// <summary>
        /// Start Edge Azimuth in the tracker reference frame
        /// </summary>
        double Azimuth1 { get; set; }
        /// <summary>
        /// Start Edge Elevation in the tracker reference frame
        /// </summary>
        double Elevation1 { get; set; }

        /// <summary>
        /// End Edge Range in the tracker reference frame
        /// </summary>
        double Range2 { get; set; }
        /// <summary>
        /// End Edge Azimuth in the tracker reference frame
        /// </summary>
        double Azimuth2 { get; set; }
        /// <summary>
        /// End Edge Elevation in the tracker reference frame
        /// </summary>
        double Elevation2 { get; set; }

        /// <summary>
        /// Scanner clearance zone in tracker reference frame
        /// Specifies the radius, about the edge of the cylinder, that defines
        /// the scanning region.  Subsets larger than ClearanceZone will be ignored.
        /// </summary>
        [Mv200]
        [Mv300]
        double ClearanceZone { get; set; }

        /// <summary>
        /// Tolerance
        /// Specifies the tolerance, in degrees, of the resulting subset of points from the edge.  Scan lines that exceed this value will be scanned again at half the angle to verify results.
        /// </summary>
        [Mv200]
        [Mv300]
        double Tolerance { get; set; }

        /// <summary>
        /// Stacking
        /// Specifies the number of MCM measurements to stack per data point
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }

        /// <summary>
        /// Max Iterations
        /// Specifies the maximum number of scan iterations to examine across the edge to attempt to define the location edge profile.
        /// </summary>
        [Mv200]
        [Mv300]
        int MaxIter { get; set; }

        /// <summary>
        /// Rod Measurement
        /// Enables the scanner to perform the search with injected shift error to remove rod error
        /// </summary>
        [Mv200]
        [Mv300]
        bool RodMeasurement { get; set; }
    }
}
