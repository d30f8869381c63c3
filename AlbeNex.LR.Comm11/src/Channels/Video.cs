using Google.Protobuf.Reflection;
using System;

namespace AlbeNex.LR.Comm11.Channels;

#pragma warning disable CS1591 // disable warnings about lack of XML comments

/// <summary>
/// Values are implicit: TestPattern is 1 and Webcam is 2.
/// </summary>
internal enum VideoSource
{
    LaserRadar = 0,
    TestPattern,
    Webcam
}

internal enum VideoMonitorStatus
{
    NotConnected = 0,
    TryingToConnect = 1,
    Connected = 2,
}

//! Units of Az, El are [deg], units of focus_stage are [counts]
internal struct PmaValues
{
    public Double Az;
    public Double El;
    public int FocusStage;
}
