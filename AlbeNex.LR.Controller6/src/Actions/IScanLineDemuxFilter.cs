using AlbeNex.LR.MathLib;
using System.Collections.Generic;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// Interface for defining a mechanism for demultiplexing incoming (Az, El, Range) points to their respective scan lines.
    /// </summary>
    interface IScanLineDemuxFilter
    {
        /// <summary>
        /// Initializes the filter with the list of all configured scan points.
        /// </summary>
        /// <param name="path">Collection of scan lines of scan points (i.e. collection of collection of scan points)</param>
        void InitPath(List<List<ScanPathAction.ScanPathPoint>> path);

        /// <summary>
        /// Searches for the index of the scan line that matches the given incoming (Az, El, Range) values, starting at a given index.
        /// </summary>
        /// <param name="aer">Incoming point (Az, El, Range)</param>
        /// <param name="scanLineIndex">Index to start looking at</param>
        /// <returns>If match is found it is the index of the matching scan line</returns>
        int GetScanLineFor(AzElRange aer, int scanLineIndex);

        /// <summary>
        /// Gets or sets the tolerance used when comparing incoming points (Az, El) to scan line points (Az, El)
        /// </summary>
        double AngularTrackingEpsilon { get; set; }
    }
}
