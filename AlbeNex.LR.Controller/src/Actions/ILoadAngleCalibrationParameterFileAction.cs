using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Result of ExecuteSync; NestBallFrame holds the nest ball location as AzElRange.
    /// </summary>
    internal partial class LoadAngleCalibrationParameterFileActionData : ActionData
    {
        public AzElRange NestBallFrame { get; set; }
    }

    /// <summary>
    /// Describes a MCM Angle calibration measurement using an external ball location, eg twincal.             
    /// </summary>
    internal interface ILoadAngleCalibrationParameterFileAction : IAction
    {
        /// <summary>
        /// Path to the angle calibration parameter file to load; set it before Precheck and
        /// ExecuteSync.
        /// </summary>
        string ParameterFile { get; set; }
        /// <summary>
        /// Precheck necessary firmware features
        /// </summary>
        /// <param name="controller">a reference to the controller that will execute the action</param>
        /// <returns>Error result from tmacs</returns>
        ClrError Precheck(IClrController controller);

        /// <summary>
        /// Executes the action. If false is returned, an error message should be available in the TMACS Error Management System (EMS)
        /// (See ActionData). 
        /// </summary>
        /// <param name="controller">a reference to the controller that will execute the action</param>
        LoadAngleCalibrationParameterFileActionData ExecuteSync(IClrController controller);
    }
}
