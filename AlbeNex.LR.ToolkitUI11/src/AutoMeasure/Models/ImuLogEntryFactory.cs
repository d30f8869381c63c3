using System;
using System.Linq;
using Google.Protobuf.WellKnownTypes;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure;

/// <summary>
/// Builds an IMU log entry (the LR's orientation as its X, Y and Z linear accelerations) from an
/// environment snapshot. The accelerations are the snapshot entries whose sensor name contains
/// "Accel" and ends in X, Y or Z.
/// </summary>
internal static class ImuLogEntryFactory
{
    /// <summary>
    /// False, with a null entry, when the snapshot is missing or lacks one of the three
    /// accelerations or one is not finite.
    /// </summary>
    public static bool TryCreate(EnvironmentData? envData, ImuLogEventType eventType, DateTime timeUtc, out ImuLogEntry? entry)
    {
        entry = null;
        if (envData is null)
            return false;
        if (!TryGetAxis(envData, 'X', out double x) || !TryGetAxis(envData, 'Y', out double y) || !TryGetAxis(envData, 'Z', out double z))
            return false;

        entry = new ImuLogEntry
        {
            Time = Timestamp.FromDateTime(DateTime.SpecifyKind(timeUtc, DateTimeKind.Utc)),
            EventType = eventType,
            LinearAccelerationXMps2 = x,
            LinearAccelerationYMps2 = y,
            LinearAccelerationZMps2 = z,
        };
        return true;
    }

    private static bool TryGetAxis(EnvironmentData envData, char axis, out double value)
    {
        var match = envData.Entries.FirstOrDefault(e =>
            e.Key.Contains("Accel", StringComparison.OrdinalIgnoreCase) &&
            e.Key.TrimEnd().EndsWith(axis.ToString(), StringComparison.OrdinalIgnoreCase));
        value = match.Key is null ? double.NaN : match.Value;
        return double.IsFinite(value);
    }
}
