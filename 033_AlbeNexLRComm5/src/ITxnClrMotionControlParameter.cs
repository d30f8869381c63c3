using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm5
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
