using System.Linq;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

/// <summary>
/// Represents the results of a spectrum calibration process, including DSP control values and
/// spectrum images from before and after calibration.
/// </summary>
/// <remarks>This structure encapsulates the outcome of a calibration operation, providing access to both the
/// initial and final DSP control values, as well as the spectrum data captured before and after calibration. Use this
/// type to retrieve detailed information about calibration changes for reporting or further analysis.</remarks>
internal struct SpectrumCalibrateResults
{
    /// <summary>
    /// Explicit parameterless constructor so field initializers run; without it
    /// default(SpectrumCalibrateResults) would leave the image arrays null.
    /// </summary>
    public SpectrumCalibrateResults()
    {
    }

    /// <summary>
    /// Gets or sets the initial DSP control values used for signal processing.
    /// </summary>
    public (string name, double value)[]? InitialDspControlValues { readonly get; set; } = null;

    /// <summary>
    /// Gets or sets a message describing the detected fiber type.
    /// </summary>
    public string? FiberTypeMessage { readonly get; set; } = null;

    /// <summary>
    /// Gets the DSP control values applied after signal processing.
    /// </summary>
    public (string name, double value)[]? FinalDspControlValues { readonly get; set; } = null;

    /// <summary>
    /// Gets or sets an error message describing the result of a spectrum update operation.
    /// </summary>
    public string? ErrorMessage { readonly get; set; } = null;

    /// <summary>
    /// Gets or sets the captured spectrum image prior to the update operation.
    /// </summary>
    public byte[] SpectrumBeforeImage { readonly get; set; } = [];

    /// <summary>
    /// Gets or sets the captured spectrum image after the update operation.
    /// </summary>
    public byte[] SpectrumAfterImage { readonly get; set; } = [];
}
