namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    /// <summary>
    /// This interface represents the transaction from the controller to the software that represents the status
    /// of the system fans.
    /// </summary>
    internal interface ITxnClrFanStatus : ITxn
    {
        // For backwards compatibility
        SystemFan Mask { get; set; }

        // For backwards compatibility
        SystemFan Status { get; set; }

        /// <summary>
        /// Null means this fan is not reported. Mask and Status remain as bit fields for
        /// compatibility.
        /// </summary>
        bool? this[SystemFan fan] { get; set; }
    }
}
