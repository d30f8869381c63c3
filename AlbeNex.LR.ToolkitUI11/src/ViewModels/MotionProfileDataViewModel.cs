using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// This is the backing data for the motion profile data view.
/// </summary>
internal partial class MotionProfileDataViewModel : ObservableObject
{
    public const int MaxStreamingView = 8000;
    /// <summary>
    /// This caps the number of samples per series kept while streaming.
    /// </summary>
    public const int MaxStreamingBuffer = 40000;

    public const int AzAxis = 0;
    public const int ElAxis = 1;
    public const int FsAxis = 2;
    public const int NumAxes = 3;
    /// <summary>
    /// Each array is indexed by AzAxis, ElAxis or FsAxis. All fifteen lists hold the same number of
    /// samples, and the same index refers to one moment in time.
    /// </summary>
    public List<double>[] Command = { new(), new(), new() };
    public int TotalStreamCount;
    public List<double>[] Actual = { new(), new(), new() };
    public List<double>[] Err = { new(), new(), new() };
    public List<double>[] Velocity = { new(), new(), new() };
    public List<double>[] Drive = { new(), new(), new() };
    /// <summary>
    /// This holds the last command kept per axis, for filling zero-velocity zeros across calls.
    /// </summary>
    private readonly double[] _lastRealCommand = new double[NumAxes];
    /// <summary>
    /// This lock guards every series and the log state. Readers must hold it while iterating.
    /// </summary>
    public readonly object LockObj = new();

    [ObservableProperty]
    private bool axis1Az = true;

    [ObservableProperty]
    private bool axis1El;

    [ObservableProperty]
    private bool axis1Fs;

    [ObservableProperty]
    private bool axis1AzErr;

    [ObservableProperty]
    private bool axis1ElErr;

    [ObservableProperty]
    private bool axis1FsErr;

    [ObservableProperty]
    private bool axis1AzVel;

    [ObservableProperty]
    private bool axis1ElVel;

    [ObservableProperty]
    private bool axis1FsVel;

    [ObservableProperty]
    private bool axis1AzDrive;

    [ObservableProperty]
    private bool axis1ElDrive;

    [ObservableProperty]
    private bool axis1FsDrive;

    [ObservableProperty]
    private bool axis2Az;

    [ObservableProperty]
    private bool axis2El;

    [ObservableProperty]
    private bool axis2Fs;

    [ObservableProperty]
    private bool axis2AzErr = true;

    [ObservableProperty]
    private bool axis2ElErr;

    [ObservableProperty]
    private bool axis2FsErr;

    [ObservableProperty]
    private bool axis2AzVel;

    [ObservableProperty]
    private bool axis2ElVel;

    [ObservableProperty]
    private bool axis2FsVel;

    [ObservableProperty]
    private bool axis2AzDrive;

    [ObservableProperty]
    private bool axis2ElDrive;

    [ObservableProperty]
    private bool axis2FsDrive;

    /// <summary>
    /// Special counter to trigger updates of the motion control data view.
    /// </summary>
    public int UpdateCounter { get; set; }

    /// <summary>
    /// Returns whether there is any data to be shown (non-streaming)
    /// </summary>
    public bool HasData
    {
        get
        {
            lock (LockObj)
            {
                // Checking only Az actual is enough because all series are appended and trimmed
                // together.
                return Actual[AzAxis].Count > 0;
            }
        }
    }

    [ObservableProperty]
    private bool isStreamingModeOn;

    private string _logFileName = string.Empty;
    private bool _resetLogFlag = true;

    public void Clear()
    {
        lock (LockObj)
        {
            TotalStreamCount = 0;
            for (var i = 0; i < NumAxes; i++)
            {
                Actual[i].Clear();
                Command[i].Clear();
                Err[i].Clear();
                Velocity[i].Clear();
                Drive[i].Clear();
                _lastRealCommand[i] = 0;
            }
            // StopLog takes the same lock again. Monitor locks are reentrant, so this does not
            // deadlock.
            StopLog();
            UpdateCounter = 0;
        }
    }

    partial void OnIsStreamingModeOnChanged(bool value)
    {
        if (value)
        {
            // Turning streaming on starts from empty buffers and stops any active log.
            Clear();
        }
        // Bumping the counter signals the view to redraw.
        UpdateCounter++;
    }

    partial void OnAxis1AzChanged(bool value)
    {
        if (value)
        {
            // Position series on chart 1 may show Az and El together, but never with Fs or any
            // error, velocity or drive series. Each setter here re-enters its own handler with
            // false, which only bumps UpdateCounter.
            Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1ElChanged(bool value)
    {
        if (value)
        {
            Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1FsChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1AzErrChanged(bool value)
    {
        if (value)
        {
            // Az and El error series can coexist. Fs error excludes both, and all other series
            // kinds are cleared.
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1ElErrChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1FsErrChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1AzVelChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1ElVelChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1FsVelChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = false;
            Axis1AzDrive = Axis1ElDrive = Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1AzDriveChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1ElDriveChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis1FsDriveChanged(bool value)
    {
        if (value)
        {
            Axis1Az = Axis1El = Axis1Fs = false;
            Axis1AzErr = Axis1ElErr = Axis1FsErr = false;
            Axis1AzVel = Axis1ElVel = Axis1FsVel = false;
            Axis1AzDrive = Axis1ElDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2AzChanged(bool value)
    {
        if (value)
        {
            // Chart 2 follows the same exclusion rules as chart 1.
            Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2ElChanged(bool value)
    {
        if (value)
        {
            Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2FsChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2AzErrChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2ElErrChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2FsErrChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2AzVelChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2ElVelChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2FsVelChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = false;
            Axis2AzDrive = Axis2ElDrive = Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2AzDriveChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2ElDriveChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2FsDrive = false;
        }
        UpdateCounter++;
    }

    partial void OnAxis2FsDriveChanged(bool value)
    {
        if (value)
        {
            Axis2Az = Axis2El = Axis2Fs = false;
            Axis2AzErr = Axis2ElErr = Axis2FsErr = false;
            Axis2AzVel = Axis2ElVel = Axis2FsVel = false;
            Axis2AzDrive = Axis2ElDrive = false;
        }
        UpdateCounter++;
    }

    public void OnStreamData(DebugFifoStreamHeader header, Span<int> data)
    {
        lock (LockObj)
        {
            var mode = header.Mode;
            var dataPointCount = (int)header.DataSize;
            // The count is captured before anything is appended, so LogDataFrom writes only the
            // rows added by this call.
            var originalCount = Actual[AzAxis].Count;

            using (new ScopedTimer(LogManager.GetLogger(), LogLevel.Debug, $"OnStreamData with {dataPointCount} points"))
            {
                // This is the total int count in the span. Default mode consumes 12 ints per point
                // and sloppy jerk mode consumes 24, so the loops below step by that stride.
                var dataSize = (int)(dataPointCount * header.EntrySize * header.AxesCount);
                try
                {
                    switch (mode)
                    {
                        case DebugFifoMode.Triplet:
                            {
                                for (var i = 0; i < dataSize; i += 12)
                                {
                                    for (var j = 0; j < 2; j++) // First two axis
                                    {
                                        // <cmd,cmd,cmd>, <err,err,err>, <vel,vel,vel>, <drive,drive,drive>
                                        Command[j].Add(data[i + j]);
                                        Actual[j].Add(data[i + 3 + j]);
                                        Velocity[j].Add(data[i + 6 + j]);
                                        Drive[j].Add(data[i + 9 + j]);
                                    }

                                    // Third axis has to be inverted
                                    Command[2].Add(-data[i + 2]);
                                    Actual[2].Add(-data[i + 3 + 2]);
                                    Velocity[2].Add(-data[i + 6 + 2]);
                                    Drive[2].Add(-data[i + 9 + 2]);
                                }
                                break;
                            }
                        case DebugFifoMode.Raw:
                            {
                                // <cmdX, cmdY, cmdZ, cmdC1, cmdC2, cmdC3, cmdC4, cmdC5, cmdC6, cmdC7, cmdM, cmdAz, cmdEl, cmdFs, <EncoderAz, EncoderEl, EncoderFs>>
                                for (var i = 0; i < dataSize; i += 24)
                                {
                                    // Commands for Az, El and Fs sit at offsets 21 to 23 within
                                    // each 24-int record, and encoders at offsets 18 to 20.
                                    Command[AzAxis].Add(data[i + 11 + 10]);
                                    Command[ElAxis].Add(data[i + 12 + 10]);
                                    Command[FsAxis].Add(-data[i + 13 + 10]);
                                    Actual[AzAxis].Add(data[i + 14 + 4]);
                                    Actual[ElAxis].Add(data[i + 15 + 4]);
                                    Actual[FsAxis].Add(-data[i + 16 + 4]);
                                    for (var j = 0; j < NumAxes; j++)
                                    {
                                        // Velocity and drive are not in this record layout. Zeros
                                        // are appended so that every series stays the same length
                                        // as Actual.
                                        Velocity[j].Add(0.0);
                                        Drive[j].Add(0.0);
                                    }
                                }
                                break;
                            }
                        case DebugFifoMode.FreqResp:
                        default:
                            {
                                // Frequency response data and unknown modes are rejected here. The
                                // catch below logs them.
                                throw new ArgumentException("invalid debug fifo mode, found freq response.");
                            }
                    }

                    // Blip filtering runs on the segment just appended, which is the last
                    // dataPointCount entries of each series.
                    if (mode == DebugFifoMode.Triplet)
                    {
                        // Filter zero velocity blips BEFORE the axis are converted to radians. Otherwise we need to
                        // deal with the special case of commands that will end up being counts apart but really zero
                        // when compared at 1e-12. 
                        FilterZeroVelocityBlips(0, Command[AzAxis].Count - dataPointCount, dataPointCount);
                        FilterZeroVelocityBlips(1, Command[ElAxis].Count - dataPointCount, dataPointCount);
                        FilterZeroVelocityBlips(2, Command[FsAxis].Count - dataPointCount, dataPointCount);
                    }
                    else
                    {
                        // For other debug FIFO modes, it isn't possible to filter blips based on velocity. However, it is
                        // possible to filter out 0 command counts if they are very short-lived, like when the instrument
                        // starts a move or is transitioning from velocity move and command is NOT 0.
                        FilterZeroBlips(Command[AzAxis], Command[AzAxis].Count - dataPointCount, dataPointCount, 10, 5);
                        FilterZeroBlips(Command[ElAxis], Command[ElAxis].Count - dataPointCount, dataPointCount, 10, 5);
                        FilterZeroBlips(Command[FsAxis], Command[FsAxis].Count - dataPointCount, dataPointCount, 10, 5);
                    }

                    for (var i = 0; i < NumAxes; i++)
                    {
                        // Only the samples appended by this call are touched. Err is computed from
                        // the raw counts before conversion, so Err stays in counts while Az and El
                        // Command and Actual become radians. Fs stays in counts.
                        for (var j = Command[AzAxis].Count - dataPointCount; j < Command[AzAxis].Count; j++)
                        {
                            Err[i].Add(Command[i][j] - Actual[i][j]);
                            if (i < 2)	// Convert first two axis to radians SPECIFICALLY so the profile chart
							{
                                // The cast to int truncates any fractional count left by averaging
                                // in FilterZeroBlips.
                                Command[i][j] = Angle.CntToRad((Axis)i, (int)Command[i][j]);
                                Actual[i][j] = Angle.CntToRad((Axis)i, (int)Actual[i][j]);
                            }
                        }
                    }

                    if (IsStreamingModeOn)
                    {
                        TotalStreamCount += dataPointCount;
                        // Only the newest 40000 samples of every series are kept. All series grow
                        // together, so each is trimmed by the same amount. TotalStreamCount still
                        // counts every point received.
                        if (Actual[AzAxis].Count > MaxStreamingBuffer)
                        {
                            originalCount = Math.Max(0, originalCount - (Actual[AzAxis].Count - MaxStreamingBuffer));
                            for (var i = 0; i < NumAxes; i++)
                            {
                                Actual[i].RemoveRange(0, Actual[i].Count - MaxStreamingBuffer);
                                Command[i].RemoveRange(0, Command[i].Count - MaxStreamingBuffer);
                                Err[i].RemoveRange(0, Err[i].Count - MaxStreamingBuffer);
                                Velocity[i].RemoveRange(0, Velocity[i].Count - MaxStreamingBuffer);
                                Drive[i].RemoveRange(0, Drive[i].Count - MaxStreamingBuffer);
                            }
                        }
                    }

                    LogDataFrom(originalCount);
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so an unsupported mode does not
                    // propagate. Samples appended before the throw stay in the series, and
                    // UpdateCounter is still bumped.
                    e.Dismiss("Error processing stream data", LogLevel.Warn);
                }
            }
            UpdateCounter++;
        }
    }

    /// <summary>
    /// This returns (start, length) runs of exact zeros inside the segment, ordered with the
    /// longest runs first.
    /// </summary>
    private static List<Tuple<int, int>> FindZeroBlips(IList<double> data, int idxStart, int length)
    {
        var ranges = new List<Tuple<int, int>>();
        for (var i = idxStart; i < idxStart + length; i++)
        {
            if (data[i] == 0.0)
            {
                var j = i + 1;
                for (; j < idxStart + length && data[j] == 0.0; j++) { }
                ranges.Add(new Tuple<int, int>(i, j - i));
                // This skips the loop index past the run just recorded, so each run is reported
                // once.
                i += j - i - 1;
            }
        }

        ranges.Sort(new Comparison<Tuple<int, int>>((t1, t2) =>
        {
            var val = -t1.Item2.CompareTo(t2.Item2);
            if (val == 0)
            {
                return t1.Item1.CompareTo(t1.Item1);
            }
            return val;
        }));

        return ranges;
    }

    /// <summary>
    /// A 'blip' is when the motor command dives to 0 for a very short amount of time. When the commanded motor position
    /// is hovering at exactly the same position, the control systemi does not guarantee that two 'zero' motor commands will be
    /// processed back-to-back. This method tries to smooth out the blips.
    /// </summary>
    internal static void FilterZeroBlips(IList<double> data, int idxStart, int length, double blipThreshold, int blipWindow)
    {
        foreach (var range in FindZeroBlips(data, idxStart, length))
        {
            var (blipIdxStart, blipLength) = range;
            // Runs longer than the window are treated as real zero commands and left untouched.
            if (blipLength > blipWindow)
            {
                LogManager.GetLogger().Info($"FilterZeroBlips: Found blip with length of {blipLength}, " +
                                            $"that is greater than threshold of {blipWindow}.");
                continue;
            }

            // The value stays 0 unless the neighbours exceed the threshold, in which case writing
            // it back leaves the run unchanged.
            var value = 0.0;
            if (blipIdxStart == idxStart)
            {
                // Nothing we can do, period. The start of the signal is equal to zero.
                // Although, we could establish a rule that it is zero if and only if the voltage is around 0.
                if (Math.Abs(data[blipIdxStart + blipLength]) > blipThreshold)
                {
                    value = data[blipIdxStart + blipLength];
                }
            }
            else if (blipIdxStart > idxStart && blipIdxStart + blipLength + 1 < data.Count)
            {
                // Blip is in the middle of the segment. Replace the zero blip with the average of the values before and after.
                if (Math.Abs(data[blipIdxStart - 1]) > blipThreshold &&
                    Math.Abs(data[blipIdxStart + blipLength]) > blipThreshold)
                {
                    // For example, 100 before the run and 140 after it fill the run with 120.
                    value = (data[blipIdxStart - 1] + data[blipIdxStart + blipLength]) / 2.0;
                }
            }
            else if (blipIdxStart > idxStart && blipIdxStart + blipLength == idxStart + length)
            {
                // Blip is at the end of the segment. Use the value before the blip
                if (Math.Abs(data[blipIdxStart - 1]) > blipThreshold)
                {
                    value = data[blipIdxStart - 1];
                }
            }

            for (var i = 0; i < blipLength; i++)
            {
                data[blipIdxStart + i] = value;
            }
        }
    }

    /// <summary>
    /// Some move profilers come out as 'sloppy jerk'. In this scenario, the debug fifo shows the exact command rate
    /// that the profiler was run at, as well as the full signal. However, other debug FIFO modes have 0 commands
    /// whenever the velocity is 0, whereas sloppy jerk has a speed-independent refresh rate. This means when velocity
    /// is 0, we should filter out the zero command.
    /// </summary>
    private void FilterZeroVelocityBlips(int ax, int idxStart, int length)
    {
        var command = Command[ax];
        var velocity = Velocity[ax];
        for (var i = idxStart; i < idxStart + length; i++)
        {
            // A command of exactly zero with zero velocity is replaced by the last
            // nonzero-or-moving command. _lastRealCommand persists across calls for each axis, so
            // the hold spans stream chunks until Clear resets it to 0.
            if (command[i] == 0.0 && velocity[i] == 0.0)
            {
                command[i] = _lastRealCommand[ax];
            }
            else
            {
                _lastRealCommand[ax] = command[i];
            }
        }
    }

    /// <summary>
    /// Begin logging motion profile data to the specified file.
    /// </summary>
    /// <param name="logFileName"></param>
    public void StartLog(string logFileName)
    {
        lock (LockObj)
        {
            // The flag makes the next write overwrite the file and emit the header. After that,
            // writes append.
            _resetLogFlag = true;
            _logFileName = logFileName;
            // Starting from 0 writes every sample already buffered, not only future ones.
            LogDataFrom(0);
        }
    }

    /// <summary>
    /// Stop logging.
    /// </summary>
    public void StopLog()
    {
        lock (LockObj)
        {
            _logFileName = string.Empty;
        }
    }

    private void LogDataFrom(int startAt)
    {
        try
        {
            // An empty file name means logging is off. StopLog and Clear set this.
            if (_logFileName == string.Empty)
            {
                return;
            }

            // The append flag is the inverse of the reset flag, so the first write after StartLog
            // truncates the file.
            using var sw = new StreamWriter(_logFileName, !_resetLogFlag);
            if (_resetLogFlag)
            {
                sw.WriteLine(
                    "AzAct,AzCmd,AzErr,AzVel,AzDrive,ElAct,ElCmd,ElErr,ElVel,ElDrive,FsAct,FsCmd,FsErr,FsVel,FsDrive");
            }

            _resetLogFlag = false;
            // Each row holds the five series for Az, El and Fs in header order. The invariant
            // culture keeps '.' as the decimal separator, so values never clash with the CSV
            // commas.
            for (var i = startAt; i < Actual[AzAxis].Count; i++)
            {
                sw.WriteLine(string.Create(System.Globalization.CultureInfo.InvariantCulture,
                             $"{Actual[AzAxis][i]},{Command[AzAxis][i]},{Err[AzAxis][i]},{Velocity[AzAxis][i]},{Drive[AzAxis][i]}," +
                             $"{Actual[ElAxis][i]},{Command[ElAxis][i]},{Err[ElAxis][i]},{Velocity[ElAxis][i]},{Drive[ElAxis][i]}," +
                             $"{Actual[FsAxis][i]},{Command[FsAxis][i]},{Err[FsAxis][i]},{Velocity[FsAxis][i]},{Drive[FsAxis][i]}"));
            }
        }
        catch (Exception exception)
        {
            exception.Dismiss("Unable to log motion data: " + exception.Message, LogLevel.Warn);
        }
    }

    /// <summary>
    /// Check if any data series of the axis is selected to be graphed.
    /// </summary>
    public bool IsAxisShown(Axis ax)
    {
        // An axis counts as shown if any of its eight series is selected on either chart.
        return ax switch
        {
            Axis.Az => Axis1Az || Axis2Az || Axis1AzErr || Axis2AzErr || Axis1AzDrive || Axis2AzDrive || Axis1AzVel || Axis2AzVel,
            Axis.El => Axis1El || Axis2El || Axis1ElErr || Axis2ElErr || Axis1ElDrive || Axis2ElDrive || Axis1ElVel || Axis2ElVel,
            Axis.Fs => Axis1Fs || Axis2Fs || Axis1FsErr || Axis2FsErr || Axis1FsDrive || Axis2FsDrive || Axis1FsVel || Axis2FsVel,
            _ => throw new ArgumentOutOfRangeException(nameof(ax), ax, null),
        };
    }

    /// <summary>
    /// Calculates the settling time of each axis. 
    /// </summary>
    public TimeSpan[] CalcSettlingTimes(Controller controller)
    {
        // The results are indexed Az, El, Fs, matching the axis constants.
        return Enumerable.Range(0, NumAxes).Select(ax => CalcSettlingTime(controller, (Axis)ax)).ToArray();
    }

    /// <summary>
    /// Calculates the settling time of the specified axis. First, the index of the end of the command is found by
    /// iterating backwards and finding the first index where the command changes. Then, iterate through the error
    /// signal and find the first index where the error threshold is not exceeded. This is the index of when the instrument
    /// has started settling. Lastly, iterate through to the end of the error signal and check whether the error signal is
    /// less than the threshold. If not, then the axis has not settled. This avoids having to account for the spikes in
    /// error at the start of a move as they ramp up to speed.
    /// </summary>
    private TimeSpan CalcSettlingTime(Controller controller, Axis axis)
    {
        var axisName = axis.ToString();
        // These defaults are compared against Err, which holds counts.
        Dictionary<Axis, double> axisDefaultThreshold = new()
        {
            {Axis.Az, 14},
            {Axis.El, 7},
            {Axis.Fs, 25},
        };
        // Sometimes we need to calibrate using data that has a notorious settling time for a given axis. Check for an override in the settings.
        double settingErrThreshold = controller.DesktopSettings.Root.GetValue("DesktopSettings/Motion Control Tuning" + $"/{axisName} Settling Time Error Threshold", 0);
        // A setting of 0 means no override, and the axis default from the table applies.
        settingErrThreshold = settingErrThreshold != 0 ? settingErrThreshold : axisDefaultThreshold[axis];
        var settingTimeFailThreshold = controller.DesktopSettings.Root.GetValue("DesktopSettings/Motion Control" + "/Setting Time Fail Threshold", 0.01);
        // A value of 0 also falls back to 0.01 s.
        settingTimeFailThreshold = settingTimeFailThreshold != 0 ? settingTimeFailThreshold : 0.01;
        var idx = (int)axis;
        return CalcSettlingTime(Command[idx], Err[idx], settingErrThreshold, TimeSpan.FromSeconds(settingTimeFailThreshold));
    }

    /// <summary>
    /// Computes jitter (standard deviation) and whole signal error for each axis. 
    /// </summary>
    public (double, double)[] CalcJitterStats()
    {
        return Enumerable.Range(0, NumAxes).Select(ax => CalcJitterStats((Axis)ax)).ToArray();
    }

    private (double, double) CalcJitterStats(Axis axis)
    {
        var idx = (int)axis;
        var data = Err[idx].ToArray();
        // This returns the standard deviation and the peak-to-peak spread of the error. An empty
        // Err series makes Max throw InvalidOperationException.
        return (Elementwise.StandardDeviation(data), data.Max() - data.Min());
    }

    public static TimeSpan CalcSettlingTime(IList<double> command, IList<double> err, double errThreshold, TimeSpan failThreshold)
    {
        // Samples are taken to be 0.00025 s apart (4 kHz). For example, a fail threshold of 0.01 s
        // becomes 40 samples of quiet tail that must follow the settling start.
        var idxThreshold = (int)(failThreshold.TotalSeconds / 0.00025);

        if (err.Count < 100)
        {
            LogManager.GetLogger().Info("CalcSettlingTime: Cannot calculate settling time on signals with less than 100 points");
            return TimeSpan.MaxValue;
        }

        // Find idx of last command. 
        var idxJustAfterLastCommand = -1;
        // This scans backwards for the last change in the command, using 1e-9 as the tolerance for
        // doubles. For command [1,2,3,3,3], the loop stops at i=2 and the index becomes 3, one
        // past the first sample that holds the final value.
        for (var i = command.Count - 1; i > 0; i--)
        {
            if (Math.Abs(command[i - 1] - command[i]) > 1e-9)
            {
                idxJustAfterLastCommand = i + 1;
                break;
            }
        }

        // Could happen if commanded value was changing for the entire signal (eg, a move profiler). In this scenario, 
        // there is no 'end'.
        if (idxJustAfterLastCommand == -1 || idxJustAfterLastCommand >= command.Count)
        {
            LogManager.GetLogger().Info("CalcSettlingTime: Command value was changing for the entire signal. Cannot calculate settling time.");
            return TimeSpan.MaxValue;
        }

        // Find idx when axis starts really settling. By default just use the command idx
        var idxSettlingTimeStart = idxJustAfterLastCommand;
        // The backward scan stops at the last sample whose error magnitude exceeds the threshold.
        // Settling starts just after it, so spikes earlier in the move are ignored.
        for (var i = err.Count - 1; i >= idxJustAfterLastCommand; i--)
        {
            // Jan. 2024: we must take the absolute value because sometimes the error value spikes weirdly. See the 
            // 2023-10-31_FS Motion RPM Card Testing example
            if (Math.Abs(err[i]) > errThreshold)
            {
                idxSettlingTimeStart = i + 1;
                break;
            }
        }

        // At least idxThreshold samples must follow the settling start. With 1000 error samples
        // and idxThreshold 40, the start must be below 960.
        if (idxSettlingTimeStart >= err.Count - idxThreshold)
        {
            LogManager.GetLogger().Info("CalcSettlingTime: Error was above settling errThreshold near end of signal. Cannot conclude that signal has settled.");
            return TimeSpan.MaxValue;
        }

        if (err[idxSettlingTimeStart] > errThreshold)
        {
            LogManager.GetLogger().Info("CalcSettlingTime: Error was above settling threshold from the end of the command through the end of the signal. Not settled.");
            return TimeSpan.MaxValue;
        }

        // The settling time is the sample count from the end of the command to the settling start,
        // times 0.00025 s. For example, 200 samples give 0.05 s.
        return TimeSpan.FromSeconds((idxSettlingTimeStart - idxJustAfterLastCommand) * 0.00025);
    }
}
