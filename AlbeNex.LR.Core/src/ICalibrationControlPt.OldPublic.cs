/*
 * Describes a calibration control point: an uncompensated drive-file measurement, its truth point,
 * and its view origin.
 */
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
    interface ICalibrationControlPt
    {
        AsiPoint3D ViewOrigin(ICalibrationParameters parameters);
        ICalDriveFileMeasurement UnComp { get; }
        AsiPoint3D TruthPt { get; }
    }
}
