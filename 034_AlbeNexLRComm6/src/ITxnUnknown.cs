using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// A transaction that carries nothing beyond its code, id and success flag (TxnUnknown).
    /// </summary>
    internal interface ITxnUnknown : ITxn
    {
    }
}
