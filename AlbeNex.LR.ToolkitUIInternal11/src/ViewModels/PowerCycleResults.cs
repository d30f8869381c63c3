/*
 * Holds the settings, counters and timing statistics for one power-cycle test run. The constructor
 * fills every member, so a new value starts with all switches off, numeric settings at zero,
 * success counters at zero, statistics at NaN and the start time taken from the local clock.
 * Because this is a struct, copies of it are independent, but they share the same SystemInfoItems
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

internal struct PowerCycleResults
{
    public string LrName { get; }
    public Dictionary<string, string> SystemInfoItems { get; }

    public DateTime DataCollectionStart { get; }
    /// <summary>
    /// Starts at DateTime.MaxValue, so a run whose stop time was never set can be told apart from a
    /// finished one.
    /// </summary>
    public DateTime DataCollectionStop { get; set; }
        
    /// <summary>
    /// Starts as "Test Complete" and keeps that text unless a caller replaces it.
    /// </summary>
    public string Result { get; set; }

    public bool DisconnectBeforePowerOff { get; set; }
    public bool StopOnError { get; set; }
    public bool PerformSelfTest { get; set; }
    public bool PerformFlipTest { get; set; }
    public bool SaveVideo { get; set; }

    public int OffTime { get; set; }
    public double MatteSphereRadius { get; set; }
    public int VideoBoardPingTimeout { get; set; }

    public int LrBroadcastingPingTimeout { get; set; }
    public int LrAvailablePingTimeout { get; set; }
    public int IterationsComplete { get; set; }
    /// <summary>
    /// Read-only and fixed at construction, unlike IterationsComplete, which starts at 0 and can be
    /// updated.
    /// </summary>
    public int IterationsExpected { get; }

    /// <summary>
    /// Ten named counters in one tuple, which the constructor sets to default so every counter
    /// starts at zero.
    /// </summary>
    public (int VideoPingSuccesses, int VideoCaptureSuccesses, int BroadcastTimeSuccesses, int AvailableTimeSuccesses,
        int ConnectSuccesses, int SelfTestSuccesses, int FlipTestSuccesses, int CompensationCodesCleared,
        int CompensationCodesNotCleared, int HomingErrors) SuccessCounters { get; set; }
    
    /// <summary>
    /// These six statistics start at NaN, so a value never computed is not mistaken for a real 0.
    /// </summary>
    public double BroadcastTimeAverage { get; set; }
    public double BroadcastTimeStandardDeviation { get; set; }
    public double AvailableTimeAverage { get; set; }
    public double AvailableTimeStandardDeviation { get; set; }
    public double VideoTimeAverage { get; set; }
    public double VideoTimeStandardDeviation { get; set; }


    public PowerCycleResults(int iterationsExpected, string lrName, Dictionary<string, string> systemInfoItems)
    {
        DisconnectBeforePowerOff = false;
        StopOnError = false;
        PerformSelfTest = false;
        PerformFlipTest = false;
        SaveVideo = false;

        OffTime = 0;
        MatteSphereRadius = 0;
        VideoBoardPingTimeout = 0;
        LrBroadcastingPingTimeout= 0;
        LrAvailablePingTimeout = 0;

        LrName = lrName;
        SystemInfoItems = systemInfoItems;
        // Uses local time, so DataCollectionStop should also be set from local time when computing
        // a duration.
        DataCollectionStart = DateTime.Now;
        DataCollectionStop = DateTime.MaxValue;
        Result = "Test Complete";

        IterationsComplete = 0;
        IterationsExpected = iterationsExpected;
        
        SuccessCounters = default;

        BroadcastTimeAverage = double.NaN;
        BroadcastTimeStandardDeviation = double.NaN;
        AvailableTimeAverage = double.NaN;
        AvailableTimeStandardDeviation = double.NaN;
        VideoTimeAverage = double.NaN;
        VideoTimeStandardDeviation = double.NaN;
    }
}
