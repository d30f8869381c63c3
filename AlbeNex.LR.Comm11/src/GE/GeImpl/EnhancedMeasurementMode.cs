/*
 * Enhanced measurement modes, marked deprecated for the GE API; GlobalDefault is -1, below Off.
 */
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Comm11.GE.GeImpl;

[GeApiDeprecated]
internal enum EnhancedMeasurementMode
{
    GlobalDefault = -1,
    Off = 0,
    Speed = 1,
    Optimized = 2,
    Quality = 3
}
