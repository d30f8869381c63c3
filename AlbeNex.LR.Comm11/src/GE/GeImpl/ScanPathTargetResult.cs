/*
 * Scan path result type, adding no members to those inherited from TargetResult.
 */
namespace AlbeNex.LR.Comm11.GE.GeImpl
{
    internal class ScanPathTargetResult : TargetResult
    {
    }
}
