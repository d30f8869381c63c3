using System;

namespace AlbeNex.LR.UI11.Services.KeyHooks;

/// <summary>
/// Arguments for Keyboard state changing events.
/// </summary>
internal class KeyboardClrEventArgs : EventArgs
{
    /// <summary>
    /// Only MoveIncrement actions carry meaningful increments; for other actions both stay 0.
    /// </summary>
    public KeyboardAction Action;
    public double AzIncrement;
    public double ElIncrement;

    public KeyboardClrEventArgs(KeyboardAction action)
    {
        this.Action = action;
    }

    /// <summary>
    /// Always produces MoveIncrement, so callers never pass the action for a move.
    /// </summary>
    public KeyboardClrEventArgs(double deltaAz, double deltaEl)
    {
        this.Action = KeyboardAction.MoveIncrement;
        this.AzIncrement = deltaAz;
        this.ElIncrement = deltaEl;
    }
}
