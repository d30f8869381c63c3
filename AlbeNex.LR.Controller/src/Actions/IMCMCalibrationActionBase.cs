using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes the base minimal attributes for a MCM measurement
    /// </summary>
    internal interface IMCMCalibrationActionBase : IAction
    {
        /// <summary>
        /// The radius of the MCM ball in inches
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
        MList<AzElRange> TruthPoints { get; }
   }
}
