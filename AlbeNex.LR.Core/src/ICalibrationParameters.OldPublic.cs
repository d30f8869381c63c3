/*
 * Per-view calibration: compensates an uncompensated measurement and gives each view's origin,
 * both selected by view number.
 */
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
    interface ICalibrationParameters
    {
        AsiPoint3D CompensatedPoint(int view, ICalDriveFileMeasurement unCompensated);
        AsiPoint3D ViewOrigin(int view);
        int ViewCount { get; }
    }
}
