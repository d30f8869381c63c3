using System;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes the line scanning 
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IAction" />
    internal interface ILineScanAction : IAction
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
        /// Start of the line scan in the LR2 reference frame
        /// </summary>
        [Obsolete("Do not use this property as it does not include a quality filter. Use new Start group that includes a Quality filter.")]
        PropertyGridPoint Start { get; }

        /// <summary>
        /// End of the line scan in the LR2 reference frame
        /// </summary>
        [Obsolete("Do not use this property as it does not include a quality filter. Use new End group that includes a Quality filter.")]
        PropertyGridPoint End { get; }


        /// <summary>
        /// Normal of plane that the line scan runs through.
        /// </summary>
        [Obsolete("Do not use this property as it does not include a quality filter. Use new Normal group that includes a Quality filter.")]
        PropertyGridVector Normal { get; }

        /// <summary>
        /// Angular separation between points on the target, in degrees
        /// </summary>
        [Mv200]
        [Mv300]
        double PointSpacing { get; set; }

        /// <summary>
        /// Target width of line scan, in inches.
        /// </summary>
        [Mv200]
        [Mv300]
        double Coverage { get; set; }

        /// <summary>
        /// Target number of scan lines 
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
    }
}
