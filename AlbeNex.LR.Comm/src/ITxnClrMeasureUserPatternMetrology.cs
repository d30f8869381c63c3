/*
 * Adds pattern settings and a read-only array of user points to a measure transaction.
 */
namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.MathLib;

    internal interface ITxnClrMeasureUserPatternMetrology : ITxnClrMeasure
    {
        int Stacking { get; }

        int PointsPerSegment { get; }

        double ShortSegmentLength { get; }

        AzElRange[] Points { get; } 
    }
}
