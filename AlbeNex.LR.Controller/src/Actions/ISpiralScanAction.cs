namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes the spiral scanning 
    /// </summary>
    internal interface ISpiralScanAction : IAction
    {
        /// <summary>
        /// Angular separation between spiral turns, in degrees
        /// </summary>
        [Mv200]
        [Mv300]
        double LineSpacing { get; set; }

        /// <summary>
        /// Angular separation between points on the target, in degrees
        /// </summary>
        [Mv200]
        [Mv300]
        double PointSpacing { get; set; }

        /// <summary>
        /// Distance from the spiral center to the spinning tracker head, in inches
        /// </summary>
        [Mv200]
        [Mv300]
        double RadialOffset { get; set; }

        /// <summary>
        /// Angle at which to start measuring.
        /// </summary>
        [Mv200]
        [Mv300]
        double StartAngle { get; set; }

        /// <summary>
        /// The radius (in inches) at which the spiral should end
        /// </summary>
        [Mv200]
        [Mv300]
        double TerminationRadius { get; set; }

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
        /// Describes the minimum acceptable measurement quality. Points below this limit will not be returned.
        /// </summary>
        [Mv200]
        [Mv300]
        double RequiredQuality { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
    }
}
