using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Determines if/how the demultiplexer is used by a scan path
    /// </summary>
    internal enum ScanPathActionDemultiplexMethod
    {
        /// <summary>
        /// No demultiplexing will be done. All the extracted points clouds will be returned.
        /// </summary>
        Disabled,
        /// <summary>
        /// Returns the extracted point cloud for the specified scan number only
        /// </summary>
        ScanLineIndex,
        /// <summary>
        /// Returns the surface as a point cloud based on a proximity point filter
        /// </summary>
        ProximityFilter,

        // The names the generation-6 scan path action uses for the same methods.
        None = Disabled,
        EmbeddedIndex = ScanLineIndex,
        ProximityIndex = ProximityFilter,
    }

    /// <summary>
    /// Describes a line segment(s) to transit, with optional measurements during travel
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IAction" />
    internal interface IScanPathAction : IAction
    {
        /// <summary>
        /// Describes the minimum acceptable measurement quality during travel. Points below this limit will not be returned.
        /// </summary>
        double RequiredQuality { get; set; }

        /// <summary>
        /// Requested number of records to accumulate for each measurement.
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }

        /// <summary>
        /// Set to true to turn Doppler discrimination on
        /// </summary>
        [Mv200]
        [Mv300]
        bool Doppler { get; set; }

        /// <summary>
        /// Angle in degrees per second to move during travel
        /// </summary>
        [Mv200]
        [Mv300]
        double TravelAngularVelocity { get; set; }

        /// <summary>
        /// A measure of the signed distance between the laser spot center and the jump location.
        /// </summary>
        [Mv200]
        [Mv300]
        double DemultiplexerEpsilon { get; set; }

        /// <summary>
        /// Determines if/how the demultiplexer is used
        /// </summary>
        [Mv200]
        [Mv300]
        ScanPathActionDemultiplexMethod DemultiplexMethod { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// The number of segments in this program
        /// </summary>
        int NumberOfSegments { get; }

        /// <summary>
        /// The number of points in this program for progress indication
        /// </summary>
        int NumberOfPoints { get; }

        /// <summary>
        /// Clears all program points such that a new path can be built
        /// </summary>
        void ClearPoints();

        /// <summary>
        /// Add a single measure/skip segment to this program
        /// </summary>
        /// <param name="aer">An array of the measurement location for each AER coordinate</param>
        /// <param name="spacing">The spacing to overshoot at each AER coordinate during measurement loop or 0 if skipping</param>
        void AddSegment(AzElRange[] aer, double[] spacing);
    }
}
