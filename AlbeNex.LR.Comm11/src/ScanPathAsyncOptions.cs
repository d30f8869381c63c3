using System;
using System.Collections.Generic;
using System.IO;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11;

/// <summary>
/// Options for one asynchronous scan, set once through init accessors; Default is a shared
/// instance, so treat it as read-only.
/// </summary>
internal class ScanPathAsyncOptions
{
    public static ScanPathAsyncOptions Default { get; } = new();

    // Data rate multiplier to be applied on scanPath.
    public const double NativeScanDataRate = 4069d; // Data rate in points/sec
    public List<double> DataRateMultiplier;

    // Raw log allows appending points to buffer to be logged to file (if available). 
    // Use new StreamWriter(LogFilename, true, Encoding.UTF8, 0x10000) as Arguments
    // Usage RawLog.WriteLine("Ang_El,ProbeSpeed,X,Y,Z,Ax,Ay,Az,E_r,Ang_Azi,C_el,C_tx,C_ty,C_r,tag8,sample_type"))
    public TextWriter RawLog { get; init; }
    /// <summary>
    /// Always true, so a header row is expected whenever RawLog is set.
    /// </summary>
    public bool WriteRawLogHeader => true;

    // Filtered log
    // Use new StreamWriter(LogFilename, true, Encoding.UTF8, 0x10000) as Arguments
    // Usage FilteredLog.WriteLine("X,Y,Z,Ax,Ay,Az,Ang_El,Ang_Azi"))
    public TextWriter FilteredLog { get; init; }
    public bool WriteFilteredLogHeader => true;

    // Measurement mode
    public MeasurementModeType? MeasurementMode { get; init; }

    // Computes the speed multiplier from measurement mode and defaults to a speed multiplier of 1.0
    public static double DataRateMultiplierFor(MeasurementModeType measurementMode)
    {
        var measurementModeSettings = Context.Instance.ApplicationSettings;
        // Each mode reads its configured scan rate; any other value falls back to the native rate,
        // which gives a multiplier of 1.0.
        double scanRate = measurementMode switch
        {
            MeasurementModeType.FastFeature => DataRateMultiplierFor(measurementModeSettings.MeasurementModeFastFeature.ScanRate),
            MeasurementModeType.OptimizedFeature => DataRateMultiplierFor(measurementModeSettings.MeasurementModeOptimizedFeature.ScanRate),
            MeasurementModeType.FastScan => DataRateMultiplierFor(measurementModeSettings.MeasurementModeFastScan.ScanRate),
            MeasurementModeType.OptimizedScan => DataRateMultiplierFor(measurementModeSettings.MeasurementModeOptimizedScan.ScanRate),
            MeasurementModeType.Balanced => DataRateMultiplierFor(measurementModeSettings.MeasurementModeBalanced.ScanRate),
            _ => DataRateMultiplierFor(NativeScanDataRate), // Seems a harmless default to use here to mean "use default"
        };

        return scanRate;
    }

    private static double DataRateMultiplierFor(double scanDataRate)
    {
        // Rates outside 1..24414 points/sec throw ArgumentException, so a bad configured rate
        // fails the whole lookup.
        if (scanDataRate is < 1 or > 24414)
            throw new ArgumentException($"{nameof(scanDataRate)} must be between 1 and 24414");

        double nativeScanRate = NativeScanDataRate; 
        // The multiplier is native rate over requested rate, e.g. 4069 / 2034.5 = 2.0, so slower
        // rates give larger multipliers.
        return nativeScanRate / scanDataRate;
    }

    /// <summary>
    /// Uses the default mode from Targets settings, so the result changes when settings change.
    /// </summary>
    public static double DefaultMeasurementModeDataRateMultiplier()
    {
        return DataRateMultiplierFor(Context.Instance.ApplicationSettings.Targets.DefaultMeasurementMode);
    }

    // Generic progress for when there is any data returned from the scan
    public IProgress<IReadOnlyList<ScanPoint>> Progress { get; init; }

    // Progress related operations have a snapshot provided
    public IProgress<SnapshotData> SnapshotProgress { get; init; }
    public bool OmitMoveSegments { get; init; }
    public bool OmitTravelSegments { get; init; }
    /// <summary>
    /// Always false; pause segments are never omitted.
    /// </summary>
    public bool OmitPauseSegments => false;
    public Compensations Compensations { get; init; } = Compensations.All;
    public bool EnableAdvancedFiltering = true; 
    public bool ProgressPerSegment { get; init; } = true;
}
