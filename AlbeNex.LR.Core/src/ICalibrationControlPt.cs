/*
 * Pairs an uncompensated measurement with a truth point; ViewOrigin reads calibration parameters.
 */
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
    internal interface ICalibrationControlPt
    {
        AsiPoint3D ViewOrigin(ICalibrationParameters parameters);

        ICalDriveFileMeasurement UnComp { get; }
        AsiPoint3D TruthPt { get; }
    }
}
