namespace AlbeNex.LR.Common11.Utils;

/// <summary>
/// Describes a standard folder of PathHelper: its text, the folder template it stands for
/// (for example "@lightRailFolder\Backup") and whether the folder is made when first used.
/// The text is also readable as a plain System.ComponentModel.DescriptionAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
internal sealed class DescriptionAttribute : System.ComponentModel.DescriptionAttribute
{
    public DescriptionAttribute(string description, string? folder = null, bool create = false) : base(description)
    {
        Folder = folder;
        Create = create;
    }

    public string? Folder { get; }

    public bool Create { get; }
}
