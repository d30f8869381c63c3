namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the controller to the software that represents the current
    /// zoom of the camera.
    /// </summary>
    internal interface ITxnClrCameraZoom : ITxn
    {
        /// <summary>
        /// Current camera zoom value.
        /// </summary>
        double CameraZoom { get; }
    }
}
