using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm5
{
    /// <summary>
    /// A transaction that carries nothing beyond its code, id and success flag (TxnUnknown).
    /// </summary>
    internal interface ITxnUnknown : ITxn
    {
    }
}
