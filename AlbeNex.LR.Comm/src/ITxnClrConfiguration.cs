namespace AlbeNex.LR.Comm
{
    using System;

    using AlbeNex.LR.Core;
    
    #region Hardware configuration related Transactions

    /// <summary>
    /// Interface for encapsulating a hardware configuration transaction
    /// </summary>
    internal interface ITxnClrConfiguration : ITxn
    {
        #region Methods in the intereface

        /// <summary>
        /// Gets the hardware configuration type.
        /// </summary>
        ConfigType Type { get; }

        /// <summary>
        /// Gets the embedded LaserTracerConfiguration object.
        /// </summary>
        ICfgGeneric ConfigData { get; }

        #endregion
    }

    #endregion
}
