/*
 * Enumerates the length units feet, inches and meters as 0 to 2.
 */
namespace AlbeNex.LR.MathLib
{
    internal enum AsiUnits
    {
        Feet = 0,
        Inches = 1,
        Meters = 2
    }
}
