namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from CLR that representing the change in pixels as a result of a Focus operation
    /// </summary>
    internal interface ITxnClrLinearization : ITxn
    {
        /// <summary>
        /// Current deviation and the iteration it was reached on.
        /// </summary>
        float CurDeviation { get; }

        int CurIteration { get; }
            
        /// <summary>
        /// Value named for how many are currently in tolerance.
        /// </summary>
        int CurInTol { get; }

        string Status { get; }
    }
}
