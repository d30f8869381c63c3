namespace AlbeNex.LR.UI11.Video.Controls;

/// <summary>The overlay drawn over the live video.</summary>
public enum VideoCrosshairImage
{
    None,
    FullCrosshair,
    X,
    Plus,
    Square,
    Circle,
    HalfInchTb,
    OneInchTb,
    OneAndHalfInchTb,
    HalfInchWithTbIn,
    HalfInchWithTbOut,
}

/// <summary>What one render tick of the native video renderer did.</summary>
internal enum TickResult
{
    Rendered,
    NoNewFrame,
    Occluded,
}
