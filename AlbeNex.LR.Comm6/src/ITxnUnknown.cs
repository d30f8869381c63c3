using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// A transaction that carries nothing beyond its code, id and success flag (TxnUnknown).
    /// </summary>
    internal interface ITxnUnknown : ITxn
    {
    }
}
