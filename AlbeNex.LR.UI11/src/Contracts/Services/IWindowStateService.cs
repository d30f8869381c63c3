using AlbeNex.LR.UI11.Services;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>Per-page window settings kept across runs.</summary>
internal interface IWindowStateService
{
    WindowSettings Get(string pageTypeKey);

    void Save(string pageTypeKey, WindowSettings settings);
}
