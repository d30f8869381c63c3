namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

/// <summary>
/// Per-AZ statistics row for the Alpha3 test.
/// </summary>
internal class Alpha3Measurement
{
    public double AzPositionDeg { get; init; }
    /// <summary>
    /// Offsets are in millidegrees, while the position above is in degrees.
    /// </summary>
    public double AzOffsetMdeg { get; init; }
    public double ElOffsetMdeg { get; init; }

    /// <summary>Front-face X standard deviation.</summary>
    public int FrontN { get; init; }
    /// <summary>
    /// Spread of front-face X samples, counted by FrontN.
    /// </summary>
    public double FrontXStdDev { get; init; }

    /// <summary>Front-face Y standard deviation.</summary>
    public double FrontYStdDev { get; init; }

    /// <summary>Back-face X standard deviation.</summary>
    public int BackN { get; init; }
    public double BackXStdDev { get; init; }

    /// <summary>Back-face Y standard deviation.</summary>
    public double BackYStdDev { get; init; }

    // ── Display Strings ──────────────────────────────────────────────────

    public string AzPositionDisplay => AzPositionDeg.ToString("F1");
    /// <summary>
    /// Three decimals of a millidegree value, rounded and in the current culture's format, so
    /// 1.23456 shows as "1.235" or "1,235" depending on locale.
    /// </summary>
    public string AzOffsetDisplay => AzOffsetMdeg.ToString("F3");
    public string ElOffsetDisplay => ElOffsetMdeg.ToString("F3");

}
