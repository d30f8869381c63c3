/*
 * Three repeat motion choices, with Az, El and Dual implicitly numbered 0, 1 and 2.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

internal enum RepeatMotionType
{
    Az,
    El,
    Dual
}
