using AlbeNex.LR.Common11.Settings;
using System;

namespace AlbeNex.LR.Geom11;

/// <summary>
/// Contains values specific to the materialization of trihedral measurements. To attempt to improve performance, new TrihedralSolverSettings objects should be
/// made with new settings rather than changed through the desktop settings.
/// </summary>
internal class TrihedralSolverSettings
{
    /// <summary>
    /// This is an estimate of the number of degrees that can be skipped for 
    /// smoothing quality calculation. 4th order error example 1 is about
    /// 12 deg from any sharp changes and 40 deg should be plenty
    /// </summary>
    public double QualitySmoothingWindowWidth { get; init; } = 40.0;

    /// <summary>
    /// For the exclusion of translational interpolation error when smoothing.
    /// Since there is well less than 1 mm of translation error, the skip width
    /// should normally be less than 1 mm. 2 cm seems plenty now given all data 
    /// is measured in meters.
    /// </summary>
    public double TransitionEdgeBuffer { get; init; } = 0.02;

    /// <summary>
    /// Inlier threshold used when fitting planes.
    /// </summary>
    public double PlaneFitInlierThreshold { get; init; } = 0.0003;

    /// <summary>
    /// The nominal angle of the trihedral.
    /// </summary>
    public double NominalTrihedralAngle { get; init; } = 110.0 * Math.PI / 180.0;

    /// <summary>
    /// Default constructor
    /// </summary>
    public TrihedralSolverSettings()
    {
    }

    /// <summary>
    /// Construct from DesktopSettings
    /// </summary>
    /// <param name="settings"></param>
    public TrihedralSolverSettings(DesktopSettings settings)
    {
    }
}
