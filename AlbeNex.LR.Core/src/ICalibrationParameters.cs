/*
 * Turns a measurement into a compensated point for a view index, and gives view origins.
 */
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core
{
    internal interface ICalibrationParameters
    {
        AsiPoint3D CompensatedPoint(int view, ICalDriveFileMeasurement unCompensated);

        AsiPoint3D ViewOrigin(int view);

        int ViewCount { get; }
    }
}
