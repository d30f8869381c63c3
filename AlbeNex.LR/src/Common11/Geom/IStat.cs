using System.Collections.Generic;

namespace AlbeNex.LR.Common11.Geom;

/// <summary>
/// Running statistics of a stream of values (all samples in <see cref="Stat"/>, the last N in
/// <see cref="RollingStat"/>).
/// </summary>
internal interface IStat
{
    double Mean { get; }
    double Min { get; }
    double Max { get; }
    double Spread { get; }
    int NumSamples { get; }
    double StdDev { get; }
    double PopulationStdDev { get; }
    void Reset();
    void Update(IEnumerable<double> values);
    void Update(double value);
}
