using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The reply codes the forms wait for, by the names they use: the transaction's ClrCode.
    /// </summary>
    internal static class ClrSuccessCode
    {
        /// <summary>Reply to a get-position request.</summary>
        public const ClrCode CS_POSInfoComplete = ClrCode.CLR_COMPLETE_GETPOSITION;

        /// <summary>Reply to a move.</summary>
        public const ClrCode CS_MOVEComplete = ClrCode.CLR_COMPLETE_MOVE;

        /// <summary>Position update while moving.</summary>
        public const ClrCode CS_POSMotionStatus = ClrCode.CLR_UPDATE_POSITION;
    }
}
