using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Toolkit11;

/// <summary>
/// Reads the user level asked for on the command line: "/userlevel Service", "/userlevel:Service"
/// or "/userlevel=Service" (also with "-" or "--", any letter case). Without it, or with a name
/// that is no user level, the default Normal level is asked for.
/// </summary>
internal static class LaunchUserLevelParser
{
    public static UserLevel Parse(IReadOnlyList<string> args)
    {
        for (int i = 0; i < args.Count; i++)
        {
            var arg = args[i].TrimStart('/', '-');
            string? value = null;
            if (arg.Equals("userlevel", StringComparison.OrdinalIgnoreCase))
                value = i + 1 < args.Count ? args[i + 1] : null;
            else if (arg.StartsWith("userlevel:", StringComparison.OrdinalIgnoreCase) || arg.StartsWith("userlevel=", StringComparison.OrdinalIgnoreCase))
                value = arg["userlevel:".Length..];

            if (value != null)
                return Enum.TryParse(value, ignoreCase: true, out UserLevel level) && Enum.IsDefined(level) ? level : UserLevel.Normal;
        }

        return UserLevel.Normal;
    }
}
