using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Models;

/// <summary>
/// ViewModel class for a view.
/// </summary>
/// <remarks>
/// This class is default initializable, so that a dictionary can be serialized.
/// </remarks>
internal class AngleCalView
{
    /// <summary>
    /// Inner and FlyingBallPipe views get one front-sight and one back-sight target per drive-file
    /// target; Outer views start with no targets.
    /// </summary>
    public enum AngleCalViewType
    {
        Inner,
        Outer,
        FlyingBallPipe,
    }

    /// <summary>
    /// Name for the view (shown in tabl header).
    /// </summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Type of view.
    /// </summary>
    public AngleCalViewType ViewType { get; init; }

    /// <summary>
    /// Holds every front-sight target first, then every back-sight target, in drive-file order,
    /// when built from a drive file; a null drive file gives an empty list.
    /// </summary>
    public IReadOnlyList<AngleCalTarget> Targets { get; init; } = [];

    /// <summary>
    ///  Head position and orientation transform that moves target positions from inner-gage space to metrology space.
    /// </summary>
    /// <remarks>
    /// This is the best fit transform between the measured
    /// <see cref="Targets"/>.<see cref="AngleCalTarget.MeasuredValue"/> and the nominal position obtained from the drive file.
    /// Also set when manually measuring the trihedral or manually setting the current view as a 'reference view'.
    /// </remarks>
    public Transform3D Transform { get; init; } = Transform3D.Invalid;

    /// <summary>
    /// Status message string for the alignment row (shown in GUI).
    /// Will be 'manually measured(trihedral)', 'manually measured(view)' or
    /// 'updated with Drive Note x', for FBP views.
    /// </summary>
    public string TransformStatusStr { get; init; } = "No transform yet. Manually measure trihedral or target to establish a transform.";

    /// <summary>
    /// Manually measured trihedral transform.
    /// </summary>
    public Transform3D TrihedralMeasurement { get; init; } = Transform3D.Invalid;

    /// <summary>
    /// Time when trihedral measurement was acquired.
    /// </summary>
    public DateTime TrihedralMeasurementTime { get; init; } = DateTime.MinValue;

    /// <summary>
    /// Quality of trihedral measurement.
    /// </summary>
    public double TrihedralQuality { get; init; } = double.NaN;

    /// <summary>
    /// Set of health codes bound to the view.
    /// </summary>
    public HashSet<ActiveHealthCodeEventArgs> HealthCodes { get; init; } = [];

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <remarks>
    /// Required so that calibration data dictionaries can be serialized.
    /// </remarks>
    private AngleCalView()
    {
    }

    /// <summary>
    /// Initializable constructor.  Creates one view from a drive file.
    /// </summary>
    /// <remarks>
    /// The alignment transform is set to nominally-located target positions, based on the drive file information.
    /// If eg, there was a head adapter present, the nominal point measurements should have been updated before this
    /// method is called; in that case, the drive file must be a head adapter drive file that has been re-based to
    /// the unit's manufacturer-installed home fixture.
    /// For FBP views, it is assumed the drive file is the FBP version with only the relevant FBP view compensation targets.
    /// </remarks>
    /// <param name="drive"></param>
    /// <param name="viewType"></param>
    /// <remarks>
    /// This constructor is required for creating view instances, so that when the dictionary is serialized using
    /// BinarySerializer a default constructor is required.
    /// </remarks>
    public AngleCalView(DriveFile drive, AngleCalViewType viewType)
    {
        // Set before the switch, which reads the property rather than the parameter.
        ViewType = viewType;
        List<AngleCalTarget> targets = [];

        // With a null drive file no targets are added and an unknown view type is not rejected, so
        // the view ends up with an empty target list.
        if (drive != null)
        {
            switch (ViewType)
            {
                // Outer views get their targets later, not from the drive file, so an outer view
                // built here always has none.
                case AngleCalViewType.Outer:
                    // Don't add any targets
                    break;
                // Inner and FBP views share one layout: a drive file with 4 targets gives 8
                // entries, 4 front-sight then 4 back-sight.
                case AngleCalViewType.Inner:
                case AngleCalViewType.FlyingBallPipe:
                    // There should be N+N targets
                    targets.AddRange(drive.TargetList.Select(t => new AngleCalTarget() { Name = t.Name, IsBackSight = false }));
                    // Back-sight entries repeat the same names, so a name alone does not identify
                    // a target; IsBackSight tells the two apart.
                    targets.AddRange(drive.TargetList.Select(t => new AngleCalTarget() { Name = t.Name, IsBackSight = true }));
                    break;
                default:
                    // Only reached when the drive file is non-null and the view type is outside
                    // the enum.
                    throw new ArgumentOutOfRangeException(nameof(viewType));
            }
        }

        // Assigned after the list is fully built; the list is exposed through IReadOnlyList but is
        // not copied.
        Targets = targets;
    }

    /// <summary>
    /// Intializable constructor.  Sets all fields.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="viewType"></param>
    /// <param name="transform"></param>
    /// <param name="transformStatusStr"></param>
    /// <param name="trihedralMeasurement"></param>
    /// <param name="trihedralMeasurementTime"></param>
    /// <param name="trihedralQuality"></param>
    /// <param name="targets"></param>
    /// <param name="healthCodes"></param>
    public AngleCalView(string name, AngleCalViewType viewType, Transform3D transform, string transformStatusStr,
        Transform3D trihedralMeasurement, DateTime trihedralMeasurementTime, double trihedralQuality,
        IReadOnlyList<AngleCalTarget> targets, HashSet<ActiveHealthCodeEventArgs> healthCodes) : this()
    {
        // The caller's target list and health-code set are stored by reference, so later changes
        // to them show through this view.
        Name = name;
        ViewType = viewType;
        Transform = transform;
        TransformStatusStr = transformStatusStr;
        TrihedralMeasurement = trihedralMeasurement;
        TrihedralMeasurementTime = trihedralMeasurementTime;
        TrihedralQuality = trihedralQuality;
        Targets = targets;
        HealthCodes = healthCodes;
    }
}

/// <summary>
/// Class representing angle calibration data to be saved and restored.
/// </summary>
/// <remarks>
/// Not an observable object; can be serialized or deep-cloned for undo purposes.
/// </remarks>
internal class AngleCalData
{
    /// <summary>
    /// The number of views generated from an angle cal drive file (it has 3 FPPB compensation points).
    /// This assumes the unit has FBP support and thus the FBP targets will be measured for each view.
    /// </summary>
    private const int DefaultNumFbpViews = 3;

    /// <summary>
    /// Number of readings taken per outer target.
    /// </summary>
    public const int DefaultNumOuterViewTargetRepeats = 9;

    /// <summary>
    /// Names to use for the default FBP views: High, Low and End-On.
    /// </summary>
    private readonly string[] _defaultFbpViewNames = ["FBB High", "FBB Low", "FBB End-On"];

    /// <summary>
    /// Type of angle calibration.
    /// </summary>
    public required AngleCalType AngleCalType { get; init; }

    /// <summary>
    /// Whether this data is from a FAC.
    /// </summary>
    public bool IsFac => AngleCalType == AngleCalType.Factory;

    /// <summary>
    /// Inner-gage system information data destined for the log file; created by
    /// <see cref="Operation.QuerySystemInfo"/>.
    /// </summary>
    public Dictionary<string, string> SystemInfo { get; set; } = [];

    /// <summary>
    /// Drive file loaded for angle calibration, with its rebasing information.
    /// </summary>
    public DriveFile DriveFile { get; init; } = new DriveFile();

    /// <summary>
    /// Drive file loaded for FBP angle calibration, with its rebasing information.
    /// </summary>
    /// <remarks>
    /// Even if the unit supports FBP, an angle calibration file may not be written if FBP support is not active.
    /// </remarks>
    public DriveFile FbpDriveFile { get; init; } = new DriveFile();

    /// <summary>
    /// List of views containing target measurement data.
    /// </summary>
    /// <remarks>Each view corresponds to a single scanner head/inner gage position in space.</remarks>
    public List<AngleCalView> Views { get; init; } = [];

    /// <summary>
    /// Starting position of scanner model (grating) correction parameters.
    /// </summary>
    /// <remarks>The initial grating correction parameters, prior to compensation.</remarks>
    public ScannerModel InitialScannerModel { get; } = new();

    /// <summary>
    /// Compensated position of scanner model points.
    /// </summary>
    public ScannerModel SolvedScannerModel { get; } = new();

    /// <summary>
    /// Angle calibration residuals in a spherical representation, in metres.
    /// The array is {AER range residual, Az residual, El residual}x{number of targets N}, where N is the
    /// total number of angle calibration targets (sometimes also called fiducials).
    /// This unit of residuals is different from <see cref="Distance3dResiduals"/>.
    /// </summary>
    /// <remarks>
    /// Targets are ordered by <see cref="AngleCalView"/> first and thereunder <see cref="AngleCalTarget"/>.
    /// </remarks>
    public double[,] SphericalResiduals { get; init; } = new double[0, 0];

    /// <summary>
    /// Angle calibration residuals as 3D distance in metres - this is NOT the same as SphericalResidual.
    /// The length of the array is the number of targets N.
    /// This unit of residuals is different from <see cref="SphericalResiduals"/>.
    /// </summary>
    /// <remarks>
    /// Targets are ordered by <see cref="AngleCalView"/> first and thereunder <see cref="AngleCalTarget"/>.
    /// </remarks>
    public double[] Distance3dResiduals { get; init; } = [];

    /// <summary>
    /// Contains results that need to be sent to log file, but are not otherwise stored in this class,
    /// such as volumetric performance test result.
    /// </summary>
    public Dictionary<string, double> Results { get; init; } = [];

    /// <summary>
    /// A struct, so reading this property returns a copy; changing a field on that copy does not
    /// update the stored results.
    /// </summary>
    public SelfTestResults SelfTestResults { get; set; } = new();

    /// <summary>
    /// Set of health codes active during angle calibration.
    /// </summary>
    public HashSet<ActiveHealthCodeEventArgs> HealthCodes { get; init; } = [];

    /// <summary>
    /// Time when the angle calibration operation began.
    /// </summary>
    public DateTime StartTime { get; init; } = DateTime.MinValue;

    /// <summary>
    /// Time when the angle calibration operation finished.
    /// </summary>
    public DateTime FinishTime { get; init; } = DateTime.MinValue;

    /// <summary>
    /// Time elapsed during angle calibration data point collection.
    /// </summary>
    public TimeSpan ElapsedTime => FinishTime - StartTime;

    /// <summary>
    /// Name of operator performing the angle calibration.
    /// </summary>
    public string Operator { get; init; } = string.Empty;

    /// <summary>
    /// Folder where verbose log was written to.
    /// </summary>
    public string VerboseLogFolder { get; init; } = string.Empty;

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <remarks>
    /// This constructor is required for creating instances, so that when the 
    /// dictionary is serialized using BinarySerializer a default constructor is required.
    /// </remarks>
    public AngleCalData()
    {
    }

    /// <summary>
    /// Initializable constructor.  Constructs default views based on the inner-gage drive file.
    /// </summary>
    /// <param name="angleCalType">The type of angle calibration performed.</param>
    /// <param name="angleCalInfo">Number of data points to collect in an angle cal operation.</param>
    /// <param name="drive">The instantiated, rebased 'outer' drive file.</param>
    /// <param name="driveFbp">The instantiated, rebased 'oFBP' drive file.</param>
    /// <param name="parameters">The instantiated scanner model.</param>
    /// <param name="systemInfo">The system information collected; will be placed into the log file.</param>
    /// <remarks>
    /// If driveFbp is null, the FBP control won't be visible; in that case the 'End-On' view will not be present.
    /// </remarks>
    [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
    public AngleCalData(AngleCalType angleCalType, (int numInnerPts, bool hasOuterView, bool hasFbp) angleCalInfo,
        DriveFile drive, DriveFile driveFbp, ScannerModel parameters, Dictionary<string, string> systemInfo)
    {
        // The drive files are stored as given, so a null argument replaces the non-null default
        // DriveFile.
        AngleCalType = angleCalType;
        DriveFile = drive;
        FbpDriveFile = driveFbp;

        // Create an uninitialized view per inner/outer detector measurements
        if (angleCalInfo.hasOuterView)
        {
            // When present, the outer view always comes first in Views, ahead of the inner views;
            // the order of Views sets the order of residual rows.
            Views.Add(new(drive, AngleCalView.AngleCalViewType.Outer)
            {
                Name = $"Outer View 1",
            });
        }

        // A count of zero or less adds no inner views.
        for (var i = 0; i < angleCalInfo.numInnerPts; i++)
        {
            Views.Add(new(drive, AngleCalView.AngleCalViewType.Inner)
            {
                Name = $"Inner View {i + 1}",
            });
        }

        // Uses driveFbp even when it is null; each FBP view then has an empty target list.
        if (angleCalInfo.hasFbp)
        {
            // It is assumed that the driveFbp only has the 'compensation' views, thus providing one target per view.
            for (int i = 0; i < DefaultNumFbpViews; ++i)
            {
                // The index also picks the name from _defaultFbpViewNames, so DefaultNumFbpViews
                // must not exceed the length of that array.
                Views.Add(new(driveFbp, AngleCalView.AngleCalViewType.FlyingBallPipe)
                {
                    Name = _defaultFbpViewNames[i],
                });
            }
        }

        // Copies into the model this object owns, because InitialScannerModel has no setter; later
        // changes to parameters do not reach it.
        InitialScannerModel.CopyFrom(parameters);

        // Copied so that later changes to the caller's dictionary do not change the logged system
        // info; a null systemInfo throws here.
        SystemInfo = new Dictionary<string, string>(systemInfo);
    }
}
