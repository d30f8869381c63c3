namespace AlbeNex.LR.Comm
{
    using System;

    using AlbeNex.LR.Core;
    /// <summary>
    /// Represents a ITxnHardwareState transaction whose bundled data is of HardwareState Enum type.
    /// </summary>
    internal interface ITxnHardwareState : ITxn
    {
        /// <summary>
        /// Current hardware state.
        /// </summary>
        HardwareState State { get; }
    }
}
