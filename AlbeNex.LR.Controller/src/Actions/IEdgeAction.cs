namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes an edge measurement
    /// </summary>
    internal interface IEdgeAction : IAction
    {
        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
        /// <summary>
        /// Sets the radius of the CMM tooling ball to be used to probe the surface
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }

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
    }
}
