/*
 * Splits a free-form version string into a label plus optional release and build dates for
 * display. FromVersionString pulls each date out with a regex and cuts the label at whichever date
 * marker comes first. The Display properties add a caption only when a date was found.
 */
using System.Text.RegularExpressions;

namespace AlbeNex.LR.ToolkitUI11.Firmware
{
    internal record VersionDisplay
    {
        public string Label { get; init; } = string.Empty;
        public string ReleaseDate { get; init; } = string.Empty;
        public string BuildDate { get; init; } = string.Empty;
        public string ReleaseDateDisplay =>
            ReleaseDate.Length > 0 ? $"Release Date: {ReleaseDate}" : string.Empty;
        public string BuildDateDisplay =>
            BuildDate.Length > 0 ? $"Build Date: {BuildDate}" : string.Empty;

        public static VersionDisplay FromVersionString(string versionStr)
        {
            if (string.IsNullOrEmpty(versionStr))
                return new VersionDisplay();

            // Dates must be four, two and two digits separated by hyphens. Any other format leaves
            // the date empty, while the marker still cuts the label.
            Match buildMatch = Regex.Match(versionStr, @"Build Date:\s*(\d{4}-\d{2}-\d{2})");
            Match releaseMatch = Regex.Match(versionStr, @"Release Date:\s*(\d{4}-\d{2}-\d{2})");

            int buildIdx = versionStr.IndexOf("Build Date:", StringComparison.Ordinal);
            int releaseIdx = versionStr.IndexOf("Release Date:", StringComparison.Ordinal);

            // Only use Release Date as a split marker when it comes BEFORE Build Date
            if (releaseIdx >= 0)
            {
                // Example: "v2.1 Release Date: … Build Date: …" splits at the release marker,
                // giving the label "v2.1".
                if (buildIdx < 0 || releaseIdx < buildIdx)
                    buildIdx = releaseIdx;
            }

            // A marker at index 0 is not used as a cut, so the whole trimmed string becomes the
            // label.
            string label = buildIdx > 0
                ? versionStr[..buildIdx].Trim()
                : versionStr.Trim();

            return new VersionDisplay
            {
                Label = label,
                ReleaseDate = releaseMatch.Success ? releaseMatch.Groups[1].Value : string.Empty,
                BuildDate = buildMatch.Success ? buildMatch.Groups[1].Value : string.Empty
            };
        }

    }
}
