/*
 * Maps an AutocollimatorType to a new device instance and lists the serial port names available
 * for connecting.
 */
using System.IO.Ports;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;

internal class AutocollimatorFactory
{
    public static IAutocollimator Create(AutocollimatorType type)
    {
        // Each call builds a new instance; any enum value not listed here throws
        // ArgumentException.
        return type switch
        {
            AutocollimatorType.Elcomat3000 => new Elcomat3000(),
            AutocollimatorType.Simulator => new Simulator(),
            _ => throw new ArgumentException("Unknown autocollimator type")
        };
    }

    public static string[] AvailablePorts => SerialPort.GetPortNames();
}
