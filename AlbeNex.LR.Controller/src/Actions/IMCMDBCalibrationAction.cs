/*
 * Adds a name and a robot-frame double array to the MCM calibration base.
 */
namespace AlbeNex.LR.Controller.Actions
{
    internal interface IMCMDBCalibrationAction : IMCMCalibrationActionBase
    {
        string Name { get; set; }

        double[] RobotFrame { get; set; }
    }
}
