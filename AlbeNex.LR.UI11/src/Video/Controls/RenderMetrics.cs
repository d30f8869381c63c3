namespace AlbeNex.LR.UI11.Video.Controls;

#pragma warning disable SA1115, SA1202, SA1402
/// <summary>
/// ScaleX and ScaleY are kept apart, so the horizontal and vertical scaling may differ.
/// </summary>
internal readonly record struct RenderMetrics(uint PixelWidth, uint PixelHeight, float ScaleX, float ScaleY);
