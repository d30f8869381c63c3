namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the controller to the software that represents the current
    /// focus of the camera.
    /// </summary>
    internal interface ITxnClrCameraFocus : ITxn
    {
        /// <summary>
        /// Current camera focus value.
        /// </summary>
        double CameraFocus { get; }
    }
}
