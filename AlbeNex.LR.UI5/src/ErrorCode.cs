using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI5
{
    /// <summary>
    /// The gen-5 names the beam-position form gives the reply codes of its position
    /// transactions: the reply to GetPosition (the stage's current position), to SetPosition
    /// (the move is done) and to Stop.
    /// </summary>
    internal static class ErrorCode
    {
        public const ClrCode MovingStageInformation = ClrCode.GetPosition;
        public const ClrCode Moved = ClrCode.SetPosition;
        public const ClrCode Stop = ClrCode.Stop;
    }
}
