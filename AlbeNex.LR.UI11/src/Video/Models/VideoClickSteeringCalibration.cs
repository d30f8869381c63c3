/*
 * Picks the radians-per-pixel factor for a video quality. Fourk uses the controller's 4K setting
 * and every other quality uses the HD one. When controller is null, fixed constants are used
 * instead.
 */
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Mv5Video;

namespace AlbeNex.LR.UI11.Video.Models;

internal static class VideoClickSteeringCalibration
{
    public static double GetRadiansPerPixel(
        VideoQuality quality,
        Controller? controller = null)
    {
        return quality switch
        {
            VideoQuality.Fourk => controller?.DesktopSettings.Properties.FourkRadiansPerPixel ?? 0.000052,
            _ => controller?.DesktopSettings.Properties.HdRadiansPerPixel ?? 0.000116,
        };
    }
}
