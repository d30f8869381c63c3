/*
 * Plain data holders for a drive file: user, creation time, targets with name, AzElRangeQuality
 * and diameter, a transform, and trihedral quality and name.
 */
namespace AlbeNex.LR.Comm11.Utils;

#pragma warning disable CA1050
internal struct DriveTarget
#pragma warning restore CA1050
{
    /// <summary>
    /// The declared constructor makes the property initialisers run. default(DriveTarget) skips it,
    /// leaving Name null and Diameter zero.
    /// </summary>
    public DriveTarget()
    {
    }

    public string Name { get; set; } = string.Empty;
    public Geom11.AzElRangeQuality AzElRangeQuality { get; set; } = Geom11.AzElRangeQuality.Invalid;
    public double Diameter { get; set; } = double.NaN;
}

internal class DriveFile
{
    public string User { get; init; } =
        System.Security.Principal.WindowsIdentity.GetCurrent().Name;

    public DateTime CreationTime { get; init; } = DateTime.Now;

    public List<DriveTarget> TargetList { get; init; } = new();

    public Geom11.Transform3D Transform { get; init; } = Geom11.Transform3D.Invalid;

    public double TrihedralQuality { get; init; } = double.NaN;

    public string TrihedralName { get; init; } = "Tri1";
}
