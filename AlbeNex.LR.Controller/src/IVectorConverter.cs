using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Exposes the vector used for conversions
    /// </summary>
    internal interface IVectorConverter
    {
        /// <summary>
        /// The vector is both readable and replaceable; conversions use whatever vector is
        /// currently set.
        /// </summary>
        AsiVector3D ConverterVector { get; set; }
    }
}
