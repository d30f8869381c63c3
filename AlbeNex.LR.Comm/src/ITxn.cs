using System;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Comm
{
    using System.Diagnostics.CodeAnalysis;

    using AlbeNex.LR.Common.Extensions;

    using Newtonsoft.Json;

    using Core = AlbeNex.LR.Core;
    using Math = AlbeNex.LR.MathLib;

    /// <summary>
    /// Common contract for every message exchanged with the controller. Lock code tracks
    /// transactions by Id, so Id must stay stable for the transaction's lifetime. IsDataEqual
    /// compares data only, so two transactions with different Ids can still compare equal.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Reviewed. Suppression is OK here.")]
    internal interface ITxn
    {
        /// <summary>
        /// Gets a value indicating whether gets a value indicating if a transaction succeeded or not. For example, 
        /// this might indicated whether ClrGenerateSr succeeeded or not.
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// Gets the id of the transaction
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the CLR command for this transaction
        /// </summary>
        Core.ClrCode ClrCode { get; }

        /// <summary>
        /// This method is used to compare the data between two transactions. This is done by using the ITxn interface.
        /// </summary>
        /// <param name="other">Another transaction to compare this too</param>
        /// <returns>Whether the data of the two transactions are equal or not.</returns>
        bool IsDataEqual(ITxn other);
    }
}
