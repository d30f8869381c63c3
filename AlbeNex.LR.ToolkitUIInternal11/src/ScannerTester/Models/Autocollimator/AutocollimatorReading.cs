/*
 * Holds one X/Y autocollimator sample and the time it was taken.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;

public readonly record struct AutocollimatorReading(double X, double Y, DateTime Timestamp);
