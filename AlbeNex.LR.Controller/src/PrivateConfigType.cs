using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Configuration types the controller reads for itself; each value is the ConfigType it is
    /// cast to.
    /// </summary>
    internal enum PrivateConfigType
    {
        Compensation = ConfigType.CFG_COMPENSATION,
    }
}
