/*
 * Loads a comma-separated motion response file, converts its positions into counts measured from
 * the home position, and measures a single commanded step: its size, settle time and overshoot.
 * ReadAnalyzeData drives the sequence. ClearData resets state, VerifyValidFile checks the first
 * header line, GetMotionInformation reads the '#' header for scale, sample rate and axis, and only
 * then does GetMotionData read the samples, because the home conversion needs the axis and scale
 * already read. AnalyzeData then fills the result fields and the plot indices that the
 * Get...Counts methods use to slice the four parallel sample lists. The caller must set AzHome and
 * ElHome beforehand, and ClearData leaves them untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Holds one loaded motion record and its analysis. The four sample lists are filled together
    /// row by row, so one index addresses the same sample in each.
    /// </summary>
    class MotionData
    {
        /// <summary>
        /// Step means the command ends at a different value than it starts, and Jitter means it
        /// ends where it started. SetPlotIndices reclasses a Step as Noisy when its motion window
        /// runs to the last sample.
        /// </summary>
        public enum MotionType : int { Step = 0, Jitter, Noisy };
        /// <summary>
        /// Selects a slice of samples. All runs from _plotStart to _plotStop, Motion from
        /// _plotStart to _plotMid, and SteadyState from _plotMid to _plotStop.
        /// </summary>
        public enum MotionArea : int { All = 0, Motion, SteadyState};

        int _sampleRate;
        /// <summary>
        /// Degrees per count: counts multiplied by it give degrees, and degrees divided by it give
        /// counts.
        /// </summary>
        double _countsToDegree;
        /// <summary>
        /// Home angles are treated as radians. GetMotionData converts them to counts and subtracts
        /// them from the AZ and EL positions.
        /// </summary>
        double _azHome;
        double _elHome;
        MotionType _motionType;
        bool _validFile;
        /// <summary>
        /// SetPlotIndices sets these. Each Get...Counts slice includes its start index and excludes
        /// its stop index.
        /// </summary>
        int _plotStart;
        int _plotMid;
        int _plotStop;
        /// <summary>
        /// These results are in counts, except _settleTime, which is in timestamp units;
        /// MotionResults divides it by the sample rate to show milliseconds.
        /// </summary>
        double _stepSize;
        double _settleTime;
        double _overshootAmount;
        double _overshootPercent;

        List<float> _actualPosition = new List<float>();
        List<float> _commandPosition = new List<float>();
        List<float> _errorPosition = new List<float>();
        List<float> _timeStamp = new List<float>();

        AxisType _axis = AxisType.AZ;
        /// <summary>
        /// Settle bands per axis, in the same units as the positions. A position within this
        /// distance of the final command counts as settled, and a smaller overshoot is reported as
        /// zero.
        /// </summary>
        int _azSettleBand = 14;
        int _elSettleBand = 7;
        int _fsSettleBand = 2;

        public MotionData()
        {
            // Starts with empty lists and the default sample rate and scale, so IsValidData is
            // false until a file is read.
            ClearData();
        }

        /// <summary>
        /// Verifies that the file to be read can be plotted. These are the type saved by the EmbOscarApp.
        /// </summary>
        /// <param name="filePath">The full path to the file to be read.</param>
        private void VerifyValidFile(String filePath)
        {
            // Only the first line is checked: it must start with '#' and contain
            // MotionResponseFile. An empty file (null line) or a blank first line makes the
            // indexing throw, which lands in the catch and marks the file invalid.
            try
            {
                using (System.IO.StreamReader file = new System.IO.StreamReader(filePath))
                {
                    String line = file.ReadLine();
                    if (line[0] == '#' && line.Contains("MotionResponseFile"))
                        _validFile = true;
                    else
                        _validFile = false;
                }
            }
            catch (Exception ex)
            {
                _validFile = false;
                MError.Throw(ex.Message);
            }
        }

        /// <summary>
        /// Reads the measurements from the motion file saved by EmbOscarApp and stores them to
        /// be plotted and analyzed. 
        /// </summary>
        /// <param name="filePath">The full path to the file to be read.</param>
        private void GetMotionData(String filePath)
        {
            try
            {
                using (System.IO.StreamReader file = new System.IO.StreamReader(filePath))
                {
                    String line;
                    while ((line = file.ReadLine()) != null)
                    {
                        // Header lines start with '#' and are skipped. A blank line makes line[0]
                        // throw, which ends reading through the catch and keeps the rows already
                        // added.
                        if (line[0] != '#')
                        {
                            String[] temp = line.Split(',');
                            // The first row with fewer than five fields ends reading, so any later
                            // rows are ignored. Only the first three fields are used: time, actual
                            // and command.
                            if (temp.GetLength(0) < 5)
                                break;
                            _timeStamp.Add(float.Parse(temp[0], CultureInfo.InvariantCulture));
                            _actualPosition.Add(float.Parse(temp[1], CultureInfo.InvariantCulture));
                            _commandPosition.Add(float.Parse(temp[2], CultureInfo.InvariantCulture));
                            // The error comes from the raw file values, before the home offset and
                            // the elevation scaling below, so those steps do not change it.
                            _errorPosition.Add(float.Parse(temp[1], CultureInfo.InvariantCulture) - float.Parse(temp[2], CultureInfo.InvariantCulture));
                        }
                    }

                    // Set time offset to the first position after command jump
                    if (_timeStamp.Count > 0)
                    {
                        float timeOffset = _timeStamp[0];
                        for (int i = 0; i < _timeStamp.Count; i++)
                        {
                            // When a raw time drops below the current offset, the timestamps have
                            // restarted, and the offset is recalculated so this sample lands one
                            // unit after the previous adjusted one. For raw times 100, 101, 102,
                            // 0, 1 the offset starts at 100, giving 0, 1, 2. At the fourth sample
                            // the offset becomes 0 - (2 + 1) = -3, giving 3 and then 4. Index 0
                            // never takes this branch because its difference is zero.
                            if (_timeStamp[i] - timeOffset < 0.0f)
                                timeOffset = _timeStamp[i] - (_timeStamp[i - 1] + 1.0f);
                            _timeStamp[i] -= timeOffset;
                        }
                    }

                    // Elevation positions are negated and doubled before the home offset is
                    // removed. The home radians become degrees and then counts through
                    // _countsToDegree, which GetMotionInformation must already have set.
                    if (_axis == AxisType.EL && _actualPosition.Count > 0)
                    {
                        for (int i = 0; i < _actualPosition.Count; i++)
                        {
                            _actualPosition[i] = (float)-2.0f * _actualPosition[i] - (float)(_elHome*180/Math.PI / _countsToDegree);
                            _commandPosition[i] = (float)-2.0f * _commandPosition[i] - (float)(_elHome * 180 / Math.PI / _countsToDegree);
                        }
                    }
                    // Azimuth positions only have the home offset removed; FS positions keep the
                    // values read from the file.
                    if (_axis == AxisType.AZ && _actualPosition.Count > 0)
                    {
                        for (int i = 0; i < _actualPosition.Count; i++)
                        {
                            _actualPosition[i] = (float)_actualPosition[i] - (float)(_azHome*180/Math.PI / _countsToDegree);
                            _commandPosition[i] = (float)_commandPosition[i] - (float)(_azHome * 180 / Math.PI / _countsToDegree);
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                MError.Throw(ex.Message);
            }
        }

        /// <summary>
        /// Reads the header information from the motion file for the motion conversion and axis information.
        /// </summary>
        /// <param name="filePath">The full path to the file to be read.</param>
        private void GetMotionInformation(String filePath)
        {
            try
            {
                using (System.IO.StreamReader file = new System.IO.StreamReader(filePath))
                {
                    int axisTemp = 0;
                    String line;
                    while ((line = file.ReadLine()) != null)
                    {
                        // The header ends at the first line that does not start with '#'. A blank
                        // line throws here and is reported through the catch.
                        if (line[0] != '#')
                            break;

                        if (line.Contains('='))
                        {
                            String[] temp = line.Split('=');
                            // Keys are found by substring, and the value is the text after the
                            // first '='. A key absent from the header keeps the default set in
                            // ClearData.
                            if (line.Contains("CountsToDegree"))
                                _countsToDegree = double.Parse(temp[1], CultureInfo.InvariantCulture);
                            if (line.Contains("SampleRate"))
                                _sampleRate = int.Parse(temp[1], CultureInfo.InvariantCulture);
                            if (line.Contains("Axis"))
                                axisTemp = int.Parse(temp[1], CultureInfo.InvariantCulture);
                        }
                    }

                    // Axis code 0 maps to AZ, 1 to EL and 2 to FS; a missing or unknown code falls
                    // back to AZ.
                    switch (axisTemp)
                    {
                        case 0: _axis = AxisType.AZ;
                            break;
                        case 1: _axis = AxisType.EL;
                            break;
                        case 2: _axis = AxisType.FS;
                            break;
                        default: _axis = AxisType.AZ;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MError.Throw(ex.Message);
            }
        }

        /// <summary>
        /// Verifies that the file to be read is a valid motion file and reads the measurements. After
        /// acquiring the data, the analysis for step, settle time, and overshoot is performed.
        /// </summary>
        /// <param name="filePath">The full path to the file to be read.</param>
        public void ReadAnalyzeData(String filePath)
        {
            // The file is opened once per step. The header must be read before the samples because
            // the position conversion needs the axis and scale.
            ClearData();
            VerifyValidFile(filePath);
            if (_validFile)
            {
                GetMotionInformation(filePath);
                GetMotionData(filePath);

                // Analysis compares the first and last command values, so it needs more than one
                // sample.
                if (IsValidData)
                    AnalyzeData();
                else
                    MError.Throw("InvalidData");
            }
            else
                MError.Throw("InvalidFile");
        }

        /// <summary>
        /// Updates the analysis for step, settle time, and overshoot, based on user selected motion range.
        /// </summary>
        public void UpdateDataAnalysis()
        {
            // Re-runs the analysis on the samples already loaded without rereading the file.
            if (IsValidData)
                AnalyzeData();
            else
                MError.Throw("InvalidData");
        }

        public bool IsValidData
        {
            get
            {
                // True when any list holds more than one sample.
                return (_actualPosition.Count > 1 || _commandPosition.Count > 1 || _errorPosition.Count > 1 || _timeStamp.Count > 1);
            }
        }

        private void ClearData()
        {
            try
            {
                _actualPosition.Clear();
                _commandPosition.Clear();
                _errorPosition.Clear();
                _timeStamp.Clear();

                // Header-derived values return to their defaults here, so a file lacking a key
                // uses the AZ axis, a sample rate of 2000 and this scale. _plotMid and _motionType
                // are not reset.
                _axis = AxisType.AZ;
                _sampleRate = 2000;
                _countsToDegree = 4.8828125e-06;
                _stepSize = 0;
                _settleTime = 0;
                _overshootAmount = 0;
                _overshootPercent = 0;
                _plotStart = 0;
                _plotStop = 0;
            }
            catch (Exception ex)
            {
                MError.Throw(ex.Message);
            }
        }

        public AxisType Axis
        {
            get { return _axis; }
        }

        public int SampleRate
        {
            get { return _sampleRate; }
        }

        public double CountsToDegrees
        {
            get { return _countsToDegree; }
        }

        public MotionType TypeOfMotion
        {
            get { return _motionType; }
        }

        public double StepSize
        {
            get { return _stepSize; }
        }

        public double SettleTime
        {
            get { return _settleTime; }
        }

        public double Overshoot
        {
            get { return _overshootAmount; }
        }

        public double OvershootPercent
        {
            get { return _overshootPercent; }
        }
        public double ElHome
        {
            get { return this._elHome; }
            set { this._elHome = value; }
        }

        public double AzHome
        {
            get { return this._azHome; }
            set { this._azHome = value; }
        }

        public float[] GetActualCounts(MotionArea motionArea)
        {
            int start = 0;
            int stop = 0;
            switch (motionArea)
            {
                case MotionArea.All:
                    start = _plotStart;
                    stop = _plotStop;
                    break;
                case MotionArea.Motion:
                    start = _plotStart;
                    stop = _plotMid;
                    break;
                case MotionArea.SteadyState:
                    start = _plotMid;
                    stop = _plotStop;
                    break;
                default:
                    break;
            }

            // The slice runs from start up to but not including stop, so All leaves out the last
            // sample. Equal indices, as before any analysis, give an empty array; null comes back
            // only when start is past stop.
            if (start > stop)
                return null;

            float[] temp = new float[stop - start];
            _actualPosition.CopyTo(start, temp, 0, stop - start);
            return temp;
        }

        public float[] GetCommandCounts(MotionArea motionArea)
        {
            int start = 0;
            int stop = 0;
            switch (motionArea)
            {
                case MotionArea.All:
                    start = _plotStart;
                    stop = _plotStop;
                    break;
                case MotionArea.Motion:
                    start = _plotStart;
                    stop = _plotMid;
                    break;
                case MotionArea.SteadyState:
                    start = _plotMid;
                    stop = _plotStop;
                    break;
                default:
                    break;
            }

            if (start > stop)
                return null;

            float[] temp = new float[stop - start];
            _commandPosition.CopyTo(start, temp, 0, stop - start);
            return temp;
        }

        public float[] GetErrorCounts(MotionArea motionArea)
        {
            int start = 0;
            int stop = 0;
            switch (motionArea)
            {
                case MotionArea.All:
                    start = _plotStart;
                    stop = _plotStop;
                    break;
                case MotionArea.Motion:
                    start = _plotStart;
                    stop = _plotMid;
                    break;
                case MotionArea.SteadyState:
                    start = _plotMid;
                    stop = _plotStop;
                    break;
                default:
                    break;
            }

            if (start > stop)
                return null;

            float[] temp = new float[stop - start];
            _errorPosition.CopyTo(start, temp, 0, stop - start);
            return temp;
        }

        /// <summary>
        /// Uses the same range as the position getters, so the returned times line up sample for
        /// sample with those arrays.
        /// </summary>
        public float[] GetTimeStamp(MotionArea motionArea)
        {
            int start = 0;
            int stop = 0;
            switch (motionArea)
            {
                case MotionArea.All:
                    start = _plotStart;
                    stop = _plotStop;
                    break;
                case MotionArea.Motion:
                    start = _plotStart;
                    stop = _plotMid;
                    break;
                case MotionArea.SteadyState:
                    start = _plotMid;
                    stop = _plotStop;
                    break;
                default:
                    break;
            }

            if (start > stop)
                return null;

            float[] temp = new float[stop - start];
            _timeStamp.CopyTo(start, temp, 0, stop - start);
            return temp;
        }

        private void AnalyzeData()
        {
            try
            {
                // SetStepSize runs first because it sets _motionType, which SetPlotIndices may
                // later change from Step to Noisy.
                SetStepSize();
                int commandStartIndex = GetCommandStartIndex();
                int commandStopIndex = GetCommandStopIndex();
                int actualStopIndex = _actualPosition.Count - 1;
                // The axis's settle band drives both the settle end index and the overshoot
                // threshold. If no case matches, the settle end stays at the last sample.
                switch (_axis)
                {
                    case AxisType.AZ:
                        actualStopIndex = GetActualStopIndex(_azSettleBand);
                        SetOvershoot(_azSettleBand);
                        break;

                    case AxisType.EL:
                        actualStopIndex = GetActualStopIndex(_elSettleBand);
                        SetOvershoot(_elSettleBand);
                        break;

                    case AxisType.FS:
                        actualStopIndex = GetActualStopIndex(_fsSettleBand);
                        SetOvershoot(_fsSettleBand);
                        break;

                    default:
                        break;
                }
                SetSettleTime(actualStopIndex, commandStopIndex);
                SetPlotIndices(commandStopIndex);
            }
            catch (Exception ex)
            {
                MError.Throw(ex.Message);
            }
        }

        private void SetStepSize()
        {
            // The step is the final command minus the first, in converted counts, so a command
            // going from 0 to -500 gives -500. A command that ends where it began is classed as
            // Jitter.
            _stepSize = _commandPosition[_commandPosition.Count - 1] - _commandPosition[0];
            if (_commandPosition[_commandPosition.Count - 1] == _commandPosition[0])
                _motionType = MotionType.Jitter;
            else
                _motionType = MotionType.Step;
        }

        private int GetCommandStartIndex()
        {
            for (int i = 0; i < _commandPosition.Count; i++)
            {
                if (_commandPosition[i] != _commandPosition[0])
                    return i;
            }
            return 0;
        }

        private int GetCommandStopIndex()
        {
            // Scans back for the last sample whose command differs from the final value and
            // returns the next index, the first sample of the final command. For commands 0, 0,
            // 50, 100, 100, 100 the scan stops at index 2 and returns 3. If every sample matches,
            // it returns the last index.
            for (int i = _commandPosition.Count - 1; i > 0; i--)
            {
                if (_commandPosition[i] != _commandPosition[_commandPosition.Count - 1])
                    return i + 1;
            }
            return _commandPosition.Count - 1;
        }

        private int GetActualStopIndex(int settleBand)
        {
            // The band is centred on the final command truncated to an integer. Scanning from the
            // end, the first sample outside it is the last unsettled one. With a final command of
            // 100 and a band of 14 the window is 86 to 114, so for actual values ..., 120, 110,
            // 101 it returns the index of 120. Index 0 is not checked, and if nothing else lies
            // outside, the last index is returned.
            int upperBound = (int)_commandPosition[_commandPosition.Count - 1] + settleBand;
            int lowerBound = (int)_commandPosition[_commandPosition.Count - 1] - settleBand;
            for (int i = _actualPosition.Count - 1; i > 0; i--)
            {
                if (_actualPosition[i] > upperBound || _actualPosition[i] < lowerBound)
                    return i;
            }
            return _actualPosition.Count - 1;
        }

        private void SetOvershoot(int settleBand)
        {
            if (_commandPosition[_commandPosition.Count - 1] == _commandPosition[0])
            {
                _overshootAmount = 0;
                _overshootPercent = 0;
            }
            else
            {
                // The extreme position in the step direction is taken over every sample, including
                // those before the command moves.
                double maxOvershootPosition = 0;
                double direction = _commandPosition[_commandPosition.Count - 1] - _commandPosition[0];
                maxOvershootPosition = _actualPosition[0];
                if (direction > 0)
                {
                    foreach (float position in _actualPosition)
                        maxOvershootPosition = position > maxOvershootPosition ? position : maxOvershootPosition;
                }
                if (direction < 0)
                {
                    foreach (float position in _actualPosition)
                        maxOvershootPosition = position < maxOvershootPosition ? position : maxOvershootPosition;
                }
                // The difference is taken in the step direction, so overshoot past the final
                // command is positive for both positive and negative steps.
                maxOvershootPosition = (maxOvershootPosition - _commandPosition[_commandPosition.Count - 1]) * Math.Sign(direction);

                // Values under the settle band count as no overshoot. For a 0 to 1000 step whose
                // actual position peaks at 1050 with a band of 14, the amount is 50 and the
                // percent field is 50 / 1000 = 0.05, a fraction rather than a percentage.
                _overshootAmount = maxOvershootPosition < settleBand ? 0 : maxOvershootPosition;
                _overshootPercent = _overshootAmount / Math.Abs(direction);
            }
        }

        private void SetSettleTime(int actualStopIndex, int commandStopIndex)
        {
            // Settle time runs from the first sample at the final command to the last sample
            // outside the settle band. It is clamped to zero when the position settles before the
            // command finishes, and a step with no change gives zero.
            if (_commandPosition[_commandPosition.Count - 1] == _commandPosition[0])
                _settleTime = 0;
            else
                _settleTime = _timeStamp[actualStopIndex] - _timeStamp[commandStopIndex];
            _settleTime = _settleTime < 0 ? 0 : _settleTime;
        }

        private void SetPlotIndices(int commandStopIndex)
        {
            _plotStart = 0;
            _plotStop = _actualPosition.Count - 1;
            // The motion window ends 5% of the sample rate past the command stop, which is 100
            // samples at the default 2000. If that reaches the end of the data it is clamped
            // there, and a Step is reclassed as Noisy because no steady-state samples remain.
            _plotMid = commandStopIndex + (int)(0.05 * _sampleRate);
            _plotMid = _plotMid > _actualPosition.Count - 1 ? _actualPosition.Count - 1 : _plotMid;
            if (_motionType == MotionType.Step && _plotMid == _actualPosition.Count - 1)
                _motionType = MotionType.Noisy;
        }
    }
}
