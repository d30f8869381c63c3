/*
 * Holds two settings-path strings, both starting empty rather than null.
 */
namespace AlbeNex.LR.Toolkit11.Models;

public class LocalSettingsOptions
{
    public string ApplicationDataFolder { get; set; } = string.Empty;
    public string LocalSettingsFile { get; set; } = string.Empty;

}
