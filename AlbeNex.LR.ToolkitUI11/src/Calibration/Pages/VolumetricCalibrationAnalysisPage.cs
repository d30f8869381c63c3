// ReSharper disable CheckNamespace

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages;

internal interface IGetPlotImageBytes
{
    /// <summary>
    /// Returns image bytes for the named plot at the given width and height.
    /// </summary>
    byte[] GetPlotImageBytes(string name, int width, int height);
}

public interface IPopup
{
    void OpenPopUp();
    void ClosePopUp();
}
