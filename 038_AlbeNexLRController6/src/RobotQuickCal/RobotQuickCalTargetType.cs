using Newtonsoft.Json;
using AlbeNex.LR.Cabinet;
using AlbeNex.LR.Comm.Configuration;
using AlbeNex.LR.Common;
using AlbeNex.LR.FileTransferLib;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller6.RobotQuickCal
{
    /// <summary>
    /// Calibration target types; declaration order fixes their integer values.
    /// </summary>
    internal enum RobotQuickCalTargetType
    {
        ShinyTB,
        MatteTB,
    }
}
