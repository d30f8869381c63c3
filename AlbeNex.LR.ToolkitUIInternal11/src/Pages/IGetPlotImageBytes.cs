/*
 * Declares one method that turns a spectrum string, width and height into bytes.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    internal interface IGetPlotImageBytes
    {
        byte[] GetPlotImageBytes(string spectrum, int width, int height);
    }
}
