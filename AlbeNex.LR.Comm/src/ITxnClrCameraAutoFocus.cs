namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the controller to the software that will contain if the camera
    /// autofocus is enabled.
    /// </summary>
    internal interface ITxnClrCameraAutoFocus : ITxn
    {
        /// <summary>
        /// Whether camera autofocus is enabled. ISession.IsCameraAutofocusEnabled exposes the same
        /// setting.
        /// </summary>
        bool AutoFocusEnabled { get; }
    }
}
