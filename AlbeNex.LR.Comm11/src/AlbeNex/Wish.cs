namespace AlbeNex;

/// <summary>
/// Product names used in folder paths (PathHelper.BackupFolder: the vendor folder, then the
/// product's short name).
/// </summary>
internal static class Wish
{
    public const string Osi_Folder = "AlbeNex";
    public const string ProductShortName = "MV5X";
}
