using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes an assumed non-changing set of MCM calibration points that are measured relative to each other.
    /// </summary>
    internal interface IRelativeMCMCalibrationAction : IAction
    {
        /// <summary>
        /// Advanced measurements use an array of truth points instead of the one provided in the 
        /// MCMCalibrationAction to validate confidence. This results in 1 or more points being measured from
        /// a new origin/ballvector defined by the SetTruthPoints action isntead of the one from the 
        /// MCMCalibrationAction. 
        /// 
        /// When true, additionally do the configuration defined by this action to validate the final calibration
        /// parameter file.
        /// </summary>
        bool ValidateConfidence { get; set; }

        /// <summary>
        /// Validate the existing parameter file
        /// </summary>
        bool ImportData { get; set; }

        /// <summary>
        /// How much add or subtract from the requested truth point values to determine error
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Cartesian coordinates of where the MCM ball must touch relative (not optionally) to the current tracker reference frame
        /// In this frame, the azimuth 0 is defined as the perpendicular of the tracker t azimuth 180!
        /// </summary>
        MList<MList<MathLib.AzElRange>> TruthPoints { get; }
    }
}
