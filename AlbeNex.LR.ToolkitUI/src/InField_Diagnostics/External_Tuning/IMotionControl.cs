namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Provides an interface for MEI/NM server operations associated with motion control
    /// </summary>
    internal interface IMotionControl
    {
        /// <summary>
        /// Ends the MEI or NM server session used for motion control.
        /// </summary>
        void CloseMotionControl();
    }
}
