namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// accessScanner may call an action of this type that groups a list of IUserScanLine objects and 
    /// informs the mechanical head to scan with the parameters set in each line segment
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IAction" />
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IUserScanLine" />.
    internal interface IVisionScanAction : IAction
    {
        #region Actions Only

        /// <summary>
        /// User defined metadata assigned to this action - Not used by TMACS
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
        /// Clears all program segments
        /// </summary>
        void ClearSegments();

        #endregion

        /// <summary>
        /// Requested number of records to accumulate for each measurement
        /// </summary>
        int Stacking { get; set; }

        /// <summary>
        /// Defines the lowest quality to include in the resulting dataset
        /// </summary>
        double RequiredQuality { get; set; }
        /// <summary>
        /// Adds a set of azimuth elevation range (origin at the tracker standoff) to the list of locations to measure
        /// </summary>
        /// <param name="aer">The AER.</param>
        /// <param name="spacing">The spacing.</param>
        void AddSegment(MathLib.AzElRange[] aer, double[] spacing);
    }
}
