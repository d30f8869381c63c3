using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Motion control parameter request: whether the instrument is to commit (save) its motion
    /// control parameters (TxnClrMotionControlParameter).
    /// </summary>
    internal interface ITxnClrMotionControlParameter : ITxn
    {
        bool CommitParameters { get; }
    }
}
