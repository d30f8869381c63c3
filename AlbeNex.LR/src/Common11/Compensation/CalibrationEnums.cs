using System.ComponentModel;

namespace AlbeNex.LR.Common11.Compensation;

/// <summary>
/// Kind of angle calibration; it decides which parameters the solvers fit.
/// </summary>
internal enum AngleCalType
{
    [Description("Unknown Angle Calibration")] Unknown,
    [Description("Full Angle Calibration")] FullAngleCalibration,
    [Description("Angle Calibration")] AngleCalibration,
    [Description("Custom Angle Calibration")] CustomAngleCalibration,
    [Description("Quick Angle Calibration")] QuickAngleCalibration,
    [Description("Temperature Cycle Angle Calibration")] TempCycleAngleCalibration,
    [Description("Insertion Point Check")] InsertionPointCheck,
    [Description("Full Angle Calibration")] Full,
    [Description("Back Sphere Views Only Angle Calibration")] BackSphereViewsOnly,
    [Description("Quick Angle Calibration")] QuickAngleCalib,
    [Description("Insertion Point Calibration")] InsertionPointCalib,
    [Description("Custom Number of Views Angle Calibration")] CustomNumViews,
    [Description("Insertion Point Angle Calibration")] InsertionPoint,
    [Description("Factory Angle Calibration")] Factory,
    [Description("Factory Angle Calibration")] Fac = Factory,
    [Description("Laser Tracker Angle Calibration")] LaserTracker,
    [Description("Trihedral Angle Calibration")] Trihedral,
    [Description("Factory Tc Verification")] FactoryTcVerification,
    [Description("User Tc Verification")] UserTcVerification,
}

/// <summary>
/// The single parameter an <see cref="InsideOutsideSolver"/> fits: D2 (out of plane) or C_Minus (angular).
/// </summary>
internal enum InsideOutsideSolveType
{
    OutOfPlaneOffset,
    AngularOffset,
}

/// <summary>
/// How a distance solver measures the change of its parameters between passes.
/// </summary>
internal enum DoneCheckMethod
{
    RssDiff,
    MaxAbsDiff,
}

/// <summary>
/// Unit class of the solved parameters, which picks the convergence tolerance.
/// </summary>
internal enum ParamType
{
    Linear,
    Angular,
}
