namespace AlbeNex.LR.UI11.Services;

/// <summary>How the UI services find the controller their pages work on.</summary>
public enum UiHostingMode
{
    /// <summary>One application-wide controller context that follows the focused controller.</summary>
    FocusedController,
    /// <summary>Each pop-out window gets its own DI scope bound to one controller.</summary>
    ConnectionScoped,
    /// <summary>The desktop Toolkit: one focused controller.</summary>
    Desktop = FocusedController,
    /// <summary>The gRPC agent: a window and scope per connection.</summary>
    Grpc = ConnectionScoped,
}

/// <summary>Z-order of a pop-out window relative to the other windows.</summary>
public enum WindowZOrderMode
{
    Normal,
    Top,
    TopMost,
}
