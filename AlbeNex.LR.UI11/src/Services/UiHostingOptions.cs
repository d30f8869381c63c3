/*
 * Carries the UI hosting mode, fixed when the options are created.
 */
namespace AlbeNex.LR.UI11.Services;

internal sealed class UiHostingOptions
{
    public UiHostingOptions(
        UiHostingMode mode)
    {
        Mode = mode;
    }

    public UiHostingMode Mode { get; }
}
