/*
 * Adds a target type, a matte stacking count and a matte quality threshold to the base MCM
 * calibration contract.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.Actions
{
    internal interface IMCMCalibrationActionMV300Base : IMCMCalibrationActionBase
    {
        McmTargetType MeasurementTargetType { get; set; }

        int MatteStacking { get; set; }

        double MatteQualityThreshold { get; set; }
    }
}
