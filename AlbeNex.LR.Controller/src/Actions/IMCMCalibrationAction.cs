namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a MCM measurement
    /// </summary>
    internal interface IMCMCalibrationAction : IMCMCalibrationActionBase
    {

        /// <summary>
        /// Optionally allows the dynamic creation of a calibration
        /// parameter file instead of the default
        /// </summary>
        string OutputParameterFile { get; set; }

        /// <summary>
        /// Optionally allows the dynamic creation of a calibration
        /// parameter file with a given initial calibration file
        /// </summary>
        string OriginalParameterFile { get; set; }
    }
}
