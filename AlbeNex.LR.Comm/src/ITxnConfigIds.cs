namespace AlbeNex.LR.Comm
{
    using System.Collections.Generic;

    /// <summary>
    /// This interface represents the transaction from the CLR configuration IDs.
    /// </summary>
    internal interface ITxnConfigIds : ITxn
    {
        /// <summary>
        /// Gets a vector of <see cref="ConfigId"/>
        /// </summary>
        List<ConfigId> ConfigIds { get; }
    }
}
