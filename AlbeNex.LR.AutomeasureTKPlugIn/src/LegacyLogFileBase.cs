/*
 * Holds the shared logic for the legacy AutoMeasure CSV log: Reset recreates the file with a
 * header, and subclasses add lines through WritePrelimTestResults and WriteMeasurementLine.
 * Measurement lines combine the session's AutomeasureRunData with environment sensor readings.
 * DataCount and TargetCount carry state between writes, and Reset zeroes both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Base class for reading and writing AutoMeasure legacy logs
    /// </summary>
    internal abstract class LegacyLogFileBase
    {
        AutomeasureSession Session { get; set; }
        protected string Filename { get; set; }
        /// <summary>
        /// Counts measurement lines per nominal target Guid and feeds the Iteration column, so a
        /// target's second line shows 2 even if other targets were measured in between.
        /// </summary>
        Dictionary<Guid, int> TargetCount = new Dictionary<Guid, int>();

        public int DataCount { get; private set; }

        LegacyLogFileBase()
        {
            this.DataCount = 0;
        }

        public LegacyLogFileBase(string filename, AutomeasureSession session)
            : this()
        {
            this.Filename = filename;
            this.Session = session;
        }

        /// <summary>
        /// AutomeasureRunData of our Session
        /// </summary>
        protected AutomeasureRunData Data
        {
            get
            {
                if (this.Session == null)
                { return null; }
                return this.Session.AutomeasureData;
            }
        }

        /// <summary>
        /// Reset everything
        /// </summary>
        public void Reset()
        {
            // The counters are cleared along with the file so Iteration numbering and the
            // preliminary lines start over for the new file.
            DataCount = 0;
            TargetCount.Clear();

            try
            {
                // FileMode.Create truncates any existing file, leaving only the header line.
                using (var f = new FileStream(Filename, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var sw = new StreamWriter(f))
                {
                    WriteHeader(sw);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure is passed to ExceptionHelper.Log at Error level, and the exception
                // it returns is thrown.
                throw ExceptionHelper.Log(ex, "Error creating log file", LogLevel.Error);
            }
        }

        /// <summary>
        /// The column order must match the twenty fields of the format string in FormatLogLine.
        /// </summary>
        private const string s_LogHeader = "TimeStamp, Iteration, Target, Type, Success, Az[rad], El[rad], Rg[m], Qu[dB], TempHead[C], TempAir[C], Hum[%], Press[mbar], Lin[MHz], ExtProbe1[C], ExtProbe2[C], ExtProbe3[C], ExtProbe4[C], ExtProbe5[C], ExtProbe6[C]";
        protected void WriteHeader(StreamWriter sw)
        {
            sw.WriteLine(s_LogHeader);
        }

        protected void IncrementTargetCountFor(Guid g)
        {
            DataCount++;
            if (TargetCount.ContainsKey(g))
            {
                TargetCount[g]++;
            }
            else
            {
                TargetCount.Add(g, 1);
            }
        }

        protected void WritePrelimTestResults(StreamWriter sw)
        {
            // These lines are written only before the first measurement of a file, because
            // WriteMeasurementLine raises DataCount afterwards and later appends skip this block.
            // A self-test line is written only when SelfTestPassed equals true or false.
            if (DataCount == 0)
            {
                if (Data.SelfTestPassed == true)
                {
                    sw.WriteLine("%SelfTestResults,PassedOverall=true");
                }
                else if (Data.SelfTestPassed == false)
                {
                    sw.WriteLine("%SelfTestResults,ErrorMessage=" + Data.SelfTestResultsDetail);
                }
                if (Data.LinearizationPerformed == true)
                {
                    sw.WriteLine("%Linearization");
                }
            }
        }

        protected void WriteMeasurementLine(StreamWriter sw, MeasuredTarget measurement)
        {
            // The count must be raised before formatting, because FormatLogLine reads TargetCount
            // by indexer and a Guid not yet added would throw KeyNotFoundException.
            IncrementTargetCountFor(measurement.Nominal.Guid);
            sw.WriteLine(FormatLogLine(measurement));
        }

        protected string FormatLogLine(MeasuredTarget measurement)
        {
            // Invariant culture keeps '.' as the decimal separator, so commas only separate
            // fields. Angles and range get nine decimals (an Az of 0.5 prints as 0.500000000),
            // frequency gets six, and the rest get two. Only a ResultCode of -10000 prints Pass;
            // any other value prints Fail. Sensors are read at the measurement's Time.
            return string.Format(CultureInfo.InvariantCulture,
                "{0}, {1}, {2}, {3}, {4}, {5:F9}, {6:F9}, {7:F9}, {8:F2}, {9:F2}, {10:F2}, {11:F2}, {12:F2}, {13:F6}, {14:F2}, {15:F2}, {16:F2}, {17:F2}, {18:F2}, {19:F2}", 
                measurement.Time, this.TargetCount[measurement.Nominal.Guid], measurement.Nominal.Name, GetTargetType(measurement), ((int)measurement.ResultCode == -10000) ? "Pass" : "Fail",
                    measurement.AERQ.Az, measurement.AERQ.El, measurement.AERQ.Range, measurement.AERQ.Quality,
                    Data.Environment.SensorDataAtTime(ClrEnvironment.ETSHeadAtmosphereTemp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.AMSAirTemp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.AMSHumidity, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.ETSHeadAtmospherePressure, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.ETSHeadFrequency, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.Probe1Temp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.Probe2Temp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.Probe3Temp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.Probe4Temp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.Probe5Temp, measurement.Time, false),
                    Data.Environment.SensorDataAtTime(ClrEnvironment.Probe6Temp, measurement.Time, false));
        }

        private string GetTargetType(MeasuredTarget measurement)
        {
            // Gives the Type column code: NestCenteredTarget gives "100", MatteSphere gives "314",
            // and any other type gives "-1".
            switch (measurement.Nominal.TargetType)
            {
                case AutomeasureTargetType.NestCenteredTarget:
                    return (100).ToString();
                case AutomeasureTargetType.MatteSphere:
                    return (314).ToString();
                default:
                    return (-1).ToString();
            }
        }
    }
}
