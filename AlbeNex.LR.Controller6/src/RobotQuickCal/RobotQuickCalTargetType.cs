/*
 * Enumerates two target types, ShinyTB as 0 and MatteTB as 1, by declaration order.
 */
using Newtonsoft.Json;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Controller6.RobotQuickCal
{
    internal enum RobotQuickCalTargetType
    {
        ShinyTB,
        MatteTB,
    }
}
