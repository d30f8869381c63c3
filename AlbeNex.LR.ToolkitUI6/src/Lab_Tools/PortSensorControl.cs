/*
 * Two enums: LONum with members ELO1 to ELO6, and AutoMeasureMode's three measurement modes.
 */
namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal enum LONum
    {
        ELO1,
        ELO2,
        ELO3,
        ELO4,
        ELO5,
        ELO6
    }

    public enum AutoMeasureMode
    {
        Calibration,
        Verification,
        Engineering
    }
}
