namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    /// <summary>
    /// This interface represents the transaction from the controller to the software that represents the current
    /// zoom factor of the camera.
    /// </summary>
    internal interface ITxnClrCameraZoomFactor : ITxn
    {
        /// <summary>
        /// Current zoom factor. It is a separate value from CameraZoom.
        /// </summary>
        double CameraZoomFactor { get; }
    }
}
