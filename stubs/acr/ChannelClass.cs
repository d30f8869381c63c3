// Stand-in for the Parker "ComACRServer" COM server (ComACRsrvr.dll) that AriesController drives
// through ComACRServer.ChannelClass; the COM server and the Aries drive it talks to cannot be had
// here. It simulates one Aries-driven linear rail: connect by IP, drive enable and kill flags, the
// P4112/P4360/P4392 status words, and relative moves that take distance/velocity seconds and stop
// at either end of the rail with a kill-all-motion request (which is how homing finds the end).
// The carriage carries the interferometer's retroreflector: its position (mm) is written to
// $TMPDIR/albenex-calibration-rail.pos, where the laser stand-in (stubs/keysight) reads it.
// Only the members the AriesControllers (AlbeNex.LR.AriesClient.Core, and AlbeNex.LR.ToolkitUI6 through ComACRServerLib.Channel) use are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ComACRServer
{
    internal class ChannelClass
    {
        private const int DriveEnableFlag = 8465;
        private const int KillAllMotionFlag = 8467;
        private const int MasterKillFlag = 522;
        private const int InMotionBit = 4;
        private const int KillRequestBit = 10;
        private const int AxisKillBit = 19;
        private const int DriveFaultBit = 26;

        private readonly object _gate = new object();
        private readonly HashSet<int> _flags = new HashSet<int>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private bool _connected;
        private bool _faulted;

        // Motion in progress: from _startPos at _startTime to _endPos at _endTime.
        private double _startPos;
        private double _endPos;
        private double _startTime;
        private double _endTime;
        private bool _stoppedAtLimit;

        /// <summary>
        /// Length of the simulated rail in millimetres; the carriage starts at 0.
        /// </summary>
        private const double RailLength = 5000.0;

        /// <summary>
        /// The simulated rail starts with its carriage at 0.
        /// </summary>
        public ChannelClass()
        {
            PublishCarriage(0.0);
        }

        public string bstrIP { get; set; } = string.Empty;
        public int nStatusWaitRate { get; set; } = 20;
        public int nMoveProfile { get; set; }
        public int nMoveMode { get; set; }
        public float fMoveVEL { get; set; } = 100f;
        public float fMoveFVEL { get; set; } = 100f;
        public float fMoveACC { get; set; } = 100f;
        public bool bMoveAbsolute { get; set; }
        public int nMoveCounter { get; set; }

        private double Now => _clock.Elapsed.TotalSeconds;

        /// <summary>
        /// transport 3 is Ethernet to bstrIP.
        /// </summary>
        public void Connect(int transport, int index)
        {
            lock (_gate)
            {
                if (transport != 3 || string.IsNullOrEmpty(bstrIP))
                    throw new InvalidOperationException("ACR channel: no controller at the given address");
                _connected = true;
            }
        }

        public bool TestConnect()
        {
            lock (_gate) return _connected;
        }

        public void Disconnect()
        {
            lock (_gate) _connected = false;
        }

        /// <summary>
        /// Restarts the controller: drive disabled, faults and kill requests cleared, link dropped.
        /// </summary>
        public void Reboot()
        {
            lock (_gate)
            {
                _startPos = _endPos = PositionAt(Now);
                _startTime = _endTime = Now;
                PublishCarriage(_endPos);
                _flags.Clear();
                _faulted = false;
                _connected = false;
            }
        }

        public void SetFlag(int flag, bool value, bool fast)
        {
            lock (_gate)
            {
                RequireConnection();
                if (value)
                    _flags.Add(flag);
                else
                    _flags.Remove(flag);
                if (flag == KillAllMotionFlag || flag == MasterKillFlag)
                    _stoppedAtLimit &= value;
            }
        }

        public bool IsFlagSet(int flags, int bit) => (flags & (1 << bit)) != 0;

        /// <summary>
        /// The first element of the returned list is the status word of the parameter.
        /// </summary>
        public object GetACRCustom(string parameter)
        {
            lock (_gate)
            {
                RequireConnection();
                var now = Now;
                int word = 0;
                switch (parameter)
                {
                    case "P4112":
                        if (now < _endTime) word |= 1 << InMotionBit;
                        if (now >= _endTime && _stoppedAtLimit) word |= 1 << KillRequestBit;
                        break;
                    case "P4360":
                        if (now >= _endTime && _stoppedAtLimit) word |= 1 << AxisKillBit;
                        break;
                    case "P4392":
                        if (_faulted) word |= 1 << DriveFaultBit;
                        break;
                    case "P4096":
                        // Limit sensors: bit 0 positive, bit 1 negative, set while closed; the
                        // sensor at an end of the rail is open while the carriage is there.
                        word = 3;
                        if (PositionAt(now) >= RailLength) word &= ~1;
                        if (PositionAt(now) <= 0.0) word &= ~2;
                        break;
                    case "P4272":
                    case "P8208":
                    case "P12288":
                    case "P12295":
                        // Further master/axis status words with nothing to report here.
                        break;
                    default:
                        throw new ArgumentException($"ACR channel: unknown parameter {parameter}");
                }

                return new ArrayList { word };
            }
        }

        /// <summary>
        /// Relative move of the axes in axisMask (bit 0: the rail) by targets[0] millimetres at
        /// fMoveVEL. A move past either end stops there and raises the kill-all-motion request.
        /// </summary>
        public bool Move(int axisMask, object targets)
        {
            lock (_gate)
            {
                RequireConnection();
                if ((axisMask & 1) == 0)
                    return false;
                if (!_flags.Contains(DriveEnableFlag))
                    throw new InvalidOperationException("ACR channel: drive not enabled");
                if (_stoppedAtLimit)
                    return false;

                var now = Now;
                var from = PositionAt(now);
                var distance = Convert.ToDouble(((IList)targets)[0]);
                var to = bMoveAbsolute ? distance : from + distance;
                _stoppedAtLimit = to > RailLength || to < 0.0;
                to = Math.Max(0.0, Math.Min(RailLength, to));
                var velocity = Math.Max(1e-3, Math.Abs((double)fMoveVEL));
                _startPos = from;
                _endPos = to;
                _startTime = now;
                _endTime = now + Math.Abs(to - from) / velocity;
                PublishCarriage(to);
                nMoveCounter++;
                return true;
            }
        }

        public void Stop(bool decelerate)
        {
            lock (_gate)
            {
                var now = Now;
                _startPos = _endPos = PositionAt(now);
                _startTime = _endTime = now;
                PublishCarriage(_endPos);
            }
        }

        /// <summary>
        /// Where the carriage is going, for the laser stand-in; a failed write is ignored.
        /// </summary>
        private static void PublishCarriage(double millimetres)
        {
            try
            {
                File.WriteAllText(Path.Combine(Path.GetTempPath(), "albenex-calibration-rail.pos"),
                    millimetres.ToString("R", CultureInfo.InvariantCulture));
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private double PositionAt(double t)
        {
            if (t >= _endTime || _endTime <= _startTime)
                return _endPos;
            return _startPos + (_endPos - _startPos) * (t - _startTime) / (_endTime - _startTime);
        }

        private void RequireConnection()
        {
            if (!_connected)
                throw new InvalidOperationException("ACR channel: not connected");
        }
    }
}
