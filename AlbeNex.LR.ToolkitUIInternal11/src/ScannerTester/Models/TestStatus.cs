/*
 * Test status values, implicitly numbered from NotExecuted at 0 up to MaxError at 13.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

internal enum TestStatus
{
    NotExecuted,
    Executing,
    Complete,
    Partial,
    Stopped,
    Error,
    Cancelled,
    CompletedNoResults,
    Pass,
    Warning,
    Fail,
    NotRun,
    TestError,
    MaxError,
}
