namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a ISurfacePointEnhancedAction. This action is only valid on MV300. Use ISurfacePointEnhancedActionMV300 instead.
    /// </summary>
    internal interface ISurfacePointEnhancedAction : IAction
    {
        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        ///Range from the center of the tracker's reference frame in inches
        /// </summary>
        double Range { get; set; }
        /// <summary>
        ///Azimuth from the center of the tracker's reference frame in degrees
        /// </summary>
        double Azimuth { get; set; }
        /// <summary>
        ///Elevation from the center of the tracker's reference frame in degrees
        /// </summary>
        double Elevation { get; set; }

        /// <summary>
        ///Height and width of scan plane in inches
        /// </summary>
        [Mv200]
        [Mv300]
        double BoxDimension { get; set; }
        /// <summary>
        ///Requested number of records to accumulate for each measurement
        /// </summary>
        [Mv200]
        [Mv300]
        int Stacking { get; set; }
        /// <summary>
        ///Number of dps along tilted plane
        /// </summary>
        [Mv200]
        [Mv300]
        int NumPoints { get; set; }
    }
}
