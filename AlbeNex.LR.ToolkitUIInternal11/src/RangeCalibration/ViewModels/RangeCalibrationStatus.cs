using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;
using ScottPlot.Plottables;
using ScottPlot.Statistics;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels
{
    /// <summary>
    /// Container for state of a Range Cal/Ver procedure.
    /// This includes all input data, all intermediate and final measurement
    /// data, the current state of the measurement (have we started, are
    /// we done), the log folder and file paths used to save the above data
    /// to disk, and the current step.
    /// </summary>
    internal class RangeCalibrationStatus
    {
        /// <summary>
        /// Every public member takes this lock. Monitor locks are re-entrant, so LoadFromFile can
        /// call Reset and LoadFromLegacyFile can set IsCalibration while they already hold it.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// All input, measurement and analysis data of this procedure.
        /// </summary>
        public RangeCalDataSet DataSet { get; } = new RangeCalDataSet();

        public string LogFolder { get; set; } = string.Empty;

        public string SummaryFileName { get; set; } = string.Empty;

        public string DataFileName { get; set; } = string.Empty;

        public RangeCalibrationStatus()
        {
            // Reset assigns the working defaults, so a new instance starts at step -1 with no
            // measurements and NaN fit values.
            Reset();
        }

        public bool IsRunning { get; set; }

        public int CurrentStep { get; set; }

        #region State Setting

        /// <summary>
        /// Resets all state (but not settings) to original (unused) values.
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                this.IsRunning = false;
                // -1 means no run has started. ClearData sets 0 instead, keeping the settings for
                // a fresh run.
                this.CurrentStep = -1;
                this.LogFolder = String.Empty;
                this.SummaryFileName = String.Empty;
                this.DataFileName = String.Empty;

                DataSet.Type = RangeCalType.Calibration;
                DataSet.LrName = String.Empty;
                DataSet.OperatorName = String.Empty;
                DataSet.FocusStagePosition = 130000;
                DataSet.RailVelocity = 50.0;
                DataSet.WaitTimeMs = 3000.0;
                DataSet.AutoHomeEnabled = true;
                DataSet.RailLocations.Clear();
                DataSet.RailLocationsFileName = String.Empty;
                DataSet.SuccessfullyCompletedMeasurement = false;
                DataSet.FilterWindowSize = 0;
                DataSet.Measurements.Clear();
                DataSet.Log.Clear();
                // NaN marks "no fit yet". The chart methods test FitSlope for NaN before drawing a
                // fit line or slope.
                DataSet.Analysis.FitSlope = double.NaN;
                DataSet.Analysis.FitOffset = double.NaN;
                DataSet.Analysis.FitRSquared = double.NaN;
                DataSet.Analysis.InterferometerMeasurements.Clear();
                DataSet.Analysis.MeasurementMeans.Clear();
                DataSet.Analysis.MeasurementStdDevs.Clear();
                DataSet.Analysis.MeasurementCounts.Clear();
                DataSet.Analysis.MeasurementMins.Clear();
                DataSet.Analysis.MeasurementMaxs.Clear();
            }
        }

        public void ClearData()
        {
            lock (_lock)
            {
                // Only measurement data is cleared here. Type, names, rail settings and rail
                // locations are kept so the same run can be repeated.
                DataSet.Measurements.Clear();
                DataSet.Log.Clear();
                DataSet.Analysis.FitSlope = double.NaN;
                DataSet.Analysis.FitOffset = double.NaN;
                DataSet.Analysis.FitRSquared = double.NaN;
                DataSet.Analysis.InterferometerMeasurements.Clear();
                DataSet.Analysis.MeasurementMeans.Clear();
                DataSet.Analysis.MeasurementStdDevs.Clear();
                DataSet.Analysis.MeasurementCounts.Clear();
                DataSet.Analysis.MeasurementMins.Clear();
                DataSet.Analysis.MeasurementMaxs.Clear();
                this.CurrentStep = 0;
            }
        }

        /// <summary>
        /// True = calibration, false = verification.
        /// </summary>
        public bool IsCalibration
        {
            get { lock (_lock) return DataSet.Type == RangeCalType.Calibration; }
            set { lock (_lock) DataSet.Type = value ? RangeCalType.Calibration : RangeCalType.Verification; }
        }

        /// <summary>
        /// True = Enable AutoHome -> GageCheckMinRange
        /// </summary>
        public bool AutoHomeEnabled
        {
            get { lock (_lock) return DataSet.AutoHomeEnabled; }
            set { lock (_lock) DataSet.AutoHomeEnabled = value; }
        }

        /// <summary>
        /// Focus-stage position we should use for this measurement.
        /// </summary>
        public int MeasurementFocusStage
        {
            get { lock (_lock) return DataSet.FocusStagePosition; }
            set { lock (_lock) DataSet.FocusStagePosition = value; }
        }

        /// <summary>
        /// Rail velocity we should use for this measurement.
        /// </summary>
        public double RailVelocity
        {
            get { lock (_lock) return DataSet.RailVelocity; }
            set { lock (_lock) DataSet.RailVelocity = value; }
        }

        /// <summary>
        /// Time to wait (in ms) at each step for measurement
        /// after motion completes, approximating that the 
        /// rail has reached steady state.
        /// </summary>
        public double RailWaitTimeMs
        {
            get { lock (_lock) return DataSet.WaitTimeMs; }
            set { lock (_lock) DataSet.WaitTimeMs = value; }
        }

        /// <summary>
        /// True if we are using default steps, false otherwise.
        /// Note that given the difference in fidelity between
        /// simulator and physical hardware, measurement may fail
        /// when using default steps, which work with simulator 
        /// but not physical hardware.
        /// </summary>
        public bool UsingDefaultSteps
        {
            // An empty rail-locations file name is the only thing that marks the default steps.
            // Any non-empty name, including the placeholder written by the legacy loader, counts
            // as custom steps.
            get { lock (_lock) return DataSet.RailLocationsFileName == String.Empty; }
        }

        public string RailLocationsFileName
        {
            get { lock (_lock) return DataSet.RailLocationsFileName; }
            set { lock (_lock) DataSet.RailLocationsFileName = value; }
        }

        public string LrName
        {
            get { lock (_lock) return DataSet.LrName; }
            set { lock (_lock) DataSet.LrName = value; }
        }

        public string OperatorName
        {
            get { lock (_lock) return DataSet.OperatorName; }
            set { lock (_lock) DataSet.OperatorName = value; }
        }
        #endregion
        #region State Introspection

        /// <summary>
        /// Total number of steps required to complete a Range Cal/Ver Measurement.
        /// </summary>
        public int NumSteps
        {
            get { lock (_lock) return DataSet.RailLocations.Count; }
        }

        /// <summary>
        /// Focus-stage position for the given measurement.
        /// </summary>
        public int FocusStagePosition
        {
            get { lock (_lock) return DataSet.FocusStagePosition; }
            set { lock (_lock) DataSet.FocusStagePosition = value; }
        }

        /// <summary>
        /// Flag indicating if measurements were completed successfully.
        /// </summary>
        public bool Success
        {
            get { lock (_lock) return DataSet.SuccessfullyCompletedMeasurement; }
            set { lock (_lock) DataSet.SuccessfullyCompletedMeasurement = value; }
        }

        /// <summary>
        /// Rail locations for each measurement step.
        /// </summary>
        public double[] RailLocations
        {
            // The getter returns a copy, so callers can't change DataSet.RailLocations without
            // going through the setter.
            get { lock (_lock) return DataSet.RailLocations.ToArray(); }
            set
            {
                lock (_lock)
                {
                    DataSet.RailLocations.Clear();
                    // The setter replaces the locations rather than appending to them.
                    DataSet.RailLocations.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Number of measurements recorded so far.
        /// </summary>
        public int NumMeasurements
        {
            get { lock (_lock) return DataSet.Measurements.Count; }
        }
        #endregion
        #region Calculation and Analysis

        /// <summary>
        /// Adds range data from a completed measurement and interferometer reading.
        /// Calculates mean, stddev, min, and max of range, and adds that to the state
        /// AddMeasurementData is thread safe.
        /// </summary>
        /// <param name="measurement">Master data from motion because it has the rail location above the scan</param>
        public void AddMeasurementData(RangeCalMeasurement measurement)
        {
            // The per-step statistics below are kept as parallel lists, one entry per measurement
            // in the order added. WriteSummaryCsv and the charts index them all with the same i.
            using (ScopedTimer scope = new(LogManager.GetLogger()))
            {
                lock (_lock)
                {
                    try
                    { 
                        RangeCalAnalysis analysis = DataSet.Analysis;
                        // Average, Min and Max throw InvalidOperationException on an empty
                        // sequence, so a measurement with no range points ends in the catch below.
                        double[] measuredRanges = measurement.RangeData.Select(p => p.Range).ToArray();
                        scope.Checkpoint($"AddMeasurementData, measurement.RangeData.Length={measurement.RangeData.Count}");
                        scope.Checkpoint($"AddMeasurementData, rd.Length={measuredRanges.Length}");
                        // The statistics are computed before the measurement is stored.
                        double mean = measuredRanges.Average();
                        double stdDev = Geom11.Elementwise.StandardDeviation(measuredRanges);
                        double min = measuredRanges.Min();
                        double max = measuredRanges.Max();
                        DataSet.Measurements.Add(measurement);
                        analysis.InterferometerMeasurements.Add(measurement.InterferometerRange);
                        analysis.MeasurementMeans.Add(mean);
                        analysis.MeasurementStdDevs.Add(stdDev);
                        analysis.MeasurementCounts.Add((uint)measuredRanges.Length);
                        analysis.MeasurementMins.Add(min);
                        analysis.MeasurementMaxs.Add(max);
                        // The fit is redone after every added step, so the analysis always
                        // reflects every measurement so far.
                        RecalcRegressionFit();
                        scope.Checkpoint($"measurements={DataSet.Measurements.Count}, InterferometerMeasurements={analysis.InterferometerMeasurements.Count}, MeasurementMeans.Count={analysis.MeasurementMeans.Count}");
                    }
                    catch(Exception ex)
                    {
                        // The exception is logged here and never rethrown to the caller.
                        ExceptionHelper.Log(ex, "Exception in AddMeasureData: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates the data fitting our scale error.
        /// </summary>
        public void RecalcRegressionFit()
        {
            // This method takes no lock itself. Every caller shown already holds _lock.
            RangeCalAnalysis analysis = DataSet.Analysis;
            // A line needs at least two points. With 0 or 1 measurements the fit stays NaN.
            if (DataSet.Measurements.Count > 1)
            {
                // Measured means are the x values and interferometer ranges the y values, so the
                // slope maps LR range onto interferometer range. A slope of 1.000002 is a 2 ppm
                // scale error.
                var fit = new LinearRegression(analysis.MeasurementMeans.ToArray(), analysis.InterferometerMeasurements.ToArray());
                analysis.FitSlope = fit.Slope;
                analysis.FitOffset = fit.Offset;
                analysis.FitRSquared = fit.Rsquared;
            }
            else
            {
                analysis.FitSlope = double.NaN;
                analysis.FitOffset = double.NaN;
                analysis.FitRSquared = double.NaN;
            }
        }

        /// <summary>
        /// Write measurement data to CSV.
        /// </summary>
        /// <param name="n">index of the measurement we want to write to CSV</param>
        /// Currently does *not* do analysis, it just writes a CSV of all range data observed.
        public void WriteMeasurementCsv(int n)
        {
            lock (_lock)
            {
                // n must be a valid index into Measurements, otherwise this throws
                // ArgumentOutOfRangeException.
                var md = DataSet.Measurements[n];
                var direction = md.IsForwardStep ? "Forward" : "Backward";
                // NominalRange is multiplied by 1000 for the mm label and formatted with 3
                // decimals, so 0.3501 gives "Measurement_350.100mm_Forward.csv". The legacy loader
                // looks for 1 decimal ("350.1mm") instead.
                using (var fw = new StreamWriter(Path.Combine(LogFolder, $"Measurement_{(md.NominalRange * 1000):F3}mm_{direction}.csv")))
                {
                    fw.WriteLine("Range,Quality,Velocity");
                    foreach(var p in md.RangeData)
                    {
                        // InvariantCulture keeps '.' as the decimal point so commas only ever
                        // separate columns.
                        var line = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.Range, p.Quality, p.Velocity);
                        fw.WriteLine(line);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a CSV summarizing all measurements done to date.
        /// </summary>
        public void WriteSummaryCsv()
        {
            lock (_lock)
            {
                // StreamWriter overwrites any existing summary file; each call rewrites every
                // measurement.
                using (StreamWriter fw = new StreamWriter(SummaryFileName))
                {
                    fw.WriteLine("MeasureTime,InterferometerRange,NominalRange,MeanScanRange,StdDevScanRange,NumRanges,MinRange,MaxRange,HeadTemp,BoardTopTemp,BoardBottomTemp,LRMModuleTemp,IcsmDriverTemp,IcsmTecBase,AirPressure,Humidity,HygroTemp,Therm1,Therm2,Therm3,IoaBottomTemp,FiberTemp,FilterWindowSize");
                    var a = DataSet.Analysis;
                    for (int i = 0; i < DataSet.Measurements.Count; ++i)
                    {
                        var measurement = DataSet.Measurements[i];
                        // The "O" round-trip format writes the full timestamp. The field order
                        // must match the header line above.
                        var line = String.Format(CultureInfo.InvariantCulture, "{0:O},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17},{18},{19},{20},{21},{22}",
                            // General metrics
                            measurement.Time.ToDateTime(),
                            measurement.InterferometerRange, 
                            measurement.NominalRange, 
                            // Statistics of all measurement ranges taken for this interferometer point
                            a.MeasurementMeans[i], 
                            a.MeasurementStdDevs[i], 
                            a.MeasurementCounts[i], 
                            a.MeasurementMins[i], 
                            a.MeasurementMaxs[i],
                            // Environmental readings taken for this measurement
                            measurement.Environment.HeadTemp,
                            measurement.Environment.BoardTopTemp,
                            measurement.Environment.BoardBottomTemp,
                            measurement.Environment.IcsmModuleTemp,
                            measurement.Environment.IcsmDriverTemp,
                            measurement.Environment.IcsmTecBaseTemp,
                            measurement.Environment.AirPressure,
                            measurement.Environment.Humidity,
                            measurement.Environment.HygroTemp,
                            measurement.Environment.Thermistor1Temp,
                            measurement.Environment.Thermistor2Temp,
                            measurement.Environment.Thermistor3Temp,
                            measurement.Environment.IoaBottomTemp,
                            measurement.Environment.Fiber1Temp,
                            // A couple more fields
                            DataSet.FilterWindowSize);
                        fw.WriteLine(line);
                    }
                }
            }
        }

        /// <summary>
        /// Writes all measured data to a protobuf.
        /// </summary>
        public void Save()
        {
            try
            {
                lock (_lock)
                {
                    using (var fw = File.Create(DataFileName))
                    {
                        // Only this one data set is written. LoadFromFile reads back only the
                        // first data set in a file.
                        var message = new RangeCalData()
                        {
                            DataSets = { DataSet }
                        };
                        message.WriteTo(fw);
                    }
                }
            }
            catch (Exception ex)
            {
                // Save failures are logged as a warning only; the caller isn't told the save
                // failed.
                var msg = "Error saving data to '" + DataFileName + "'. Error was: " + ex.Message;
                LogManager.GetLogger().Warn(msg);
            }
        }

        /// <summary>
        /// Loads data from a protobuf .payload file.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            lock (_lock)
            {
                var data = File.ReadAllBytes(fileName);
                var rangeData = RangeCalData.Parser.ParseFrom(data);
                // A file with no data sets throws before Reset, so the current state is left
                // untouched.
                if (rangeData.DataSets.Count == 0)
                {
                    throw new Exception("There were no data sets in this Range Cal/Ver file");
                }
                // Reset comes first because MergeFrom appends repeated fields. Without it, loaded
                // measurements would be added to whatever was already there.
                Reset();
                DataSet.MergeFrom(rangeData.DataSets[0]);
                // The step is set to the number of measurements already present, so a run would
                // continue after the last recorded step.
                CurrentStep = DataSet.Measurements.Count;

                DataFileName = fileName;
                LogFolder = Path.GetDirectoryName(fileName) ?? string.Empty; ;
            }
        }

        /// <summary>
        /// Loads data from the legacy Q 1.5 CSV format.
        /// </summary>
        public void LoadFromLegacyFile(string fileName)
        {
            lock (_lock)
            {
                // Convert from legacy 1.5 CSV to new protobuf format.
                // The legacy format was so lossy that there's no reason
                // to try and get it into this machinery;  We'll just convert
                // it to take a look at it. 
                // Note that the general thrust of this code is to keep it
                // all in the same units, for now.  This keeps it easier to
                // port back into legacy code which by-and-large works in mm.
                // Note that (unless you are going to do a whole lot of
                // double precision calculations), that doing conversions in C# 
                // with doubles will cause floating point errors that show up 
                // in the integer microns in legacy code.  Its not terrible,
                // since we're checking against a 10 micron tolerance, but
                // if ever you're trying to confirm you can get an *exact* 
                // result you should strongly consider this issue.
                DataSet.Measurements.Clear();
                // Type is decided from the number of rows once they are all read.
                DataSet.Type = RangeCalType.Calibration; // We'll set this below
                DataSet.LrName = "UnknownLr";
                DataSet.OperatorName = "UnknownOperator";
                DataSet.FocusStagePosition = int.MaxValue;
                DataSet.RailVelocity = double.NaN;
                DataSet.WaitTimeMs = double.NaN;
                DataSet.RailLocations.Clear();
                DataSet.RailLocationsFileName = "UnknownRailFile";

                DataSet.Measurements.Clear();
                DataSet.Analysis = new RangeCalAnalysis();

                var folderName = Path.GetDirectoryName(fileName) ?? "";

                var summary = new CsvReader(fileName, true);
                for (int i = 0; i < summary.Count; ++i)
                {
                    DataSet.RailLocations.Add(summary.DoubleCol("NominalRange")[i]);
                    // Legacy timestamps are parsed and then marked as UTC, since
                    // Timestamp.FromDateTime rejects any kind other than Utc.
                    var dateTime = DateTime.SpecifyKind(DateTime.Parse(summary.StringCol("MeasureTime")[i]), DateTimeKind.Utc);
                    var measurement = new RangeCalMeasurement()
                    {
                        Time = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(dateTime),
                        NominalRange = summary.DoubleCol("NominalRange")[i],
                        InterferometerRange = summary.DoubleCol("InterferometerRange")[i] / 1000,
                        Environment = new RangeCalEnvironment()
                        {
                            HeadTemp = summary.DoubleCol("HeadTemp")[i],
                            BoardTopTemp = summary.DoubleCol("BoardTopTemp")[i],
                            BoardBottomTemp = summary.DoubleCol("BoardBottomTemp")[i],
                            IcsmModuleTemp = summary.DoubleCol("IcsmModuleTemp")[i],
                            IcsmDriverTemp = summary.DoubleCol("IcsmDriverTemp")[i],
                            IcsmTecBaseTemp = summary.DoubleCol("IcsmTecBase")[i],
                            AirPressure = summary.DoubleCol("AirPressure")[i],
                            Humidity = summary.DoubleCol("Humidity")[i],
                            HygroTemp = summary.DoubleCol("HygroTemp")[i],
                            Thermistor1Temp = summary.DoubleCol("Therm1")[i],
                            Thermistor2Temp = summary.DoubleCol("Therm2")[i],
                            Thermistor3Temp = summary.DoubleCol("Therm3")[i]
                        }
                    };
                    DataSet.Measurements.Add(measurement);
                }

                // The type is guessed from which standard step table has a length closest to the
                // row count. The calibration table has 110 steps and the verification table 77.
                // For example, 100 rows gives 10 versus 23, so it is treated as calibration; ties
                // also go to calibration.
                var calDiffCount = Math.Abs(DataSet.RailLocations.Count - StandardRangeCalSteps.Length);
                var verDiffCount = Math.Abs(DataSet.RailLocations.Count - StandardRangeVerSteps.Length);
                IsCalibration = calDiffCount <= verDiffCount;

                // This is the one thing I worry about a lot in the legacy file, since it looks
                // to me like they were able to re-write the rail steps from 1.5 to 1.6 and thus
                // the interferometer transitioned even though their rail locations do not,
                // preserve that fact
                for (int i = 0; i < DataSet.Measurements.Count; ++i)
                {
                    var measurement = DataSet.Measurements[i];
                    // The first step is always forward. After that, a step is backward only if its
                    // nominal range is smaller than the previous one, e.g. 0.3510 followed by
                    // 0.3509 is backward.
                    measurement.IsForwardStep = (i == 0) || (DataSet.Measurements[i-1].NominalRange <= measurement.NominalRange);
                    var direction = measurement.IsForwardStep ? "Forward" : "Backward";
                    // Legacy per-step files use 1 decimal in the mm label (e.g. "350.1mm"), unlike
                    // the 3 used by WriteMeasurementCsv.
                    var rangeFile = Path.Combine(folderName, $"Measurement_{(measurement.NominalRange * 1000):F1}mm_{direction}.csv");
                    if (File.Exists(rangeFile)) 
                    {
                        var ranges = new CsvReader(rangeFile, true);
                        for (int r = 0; r < ranges.Count; ++r)
                        {
                            // Only rows whose Index column equals 2 are imported; all other rows
                            // are skipped.
                            if ((int)ranges.DoubleCol("Index")[r] == 2)
                            {
                                var range = new RangeCal.Proto.RangePoint()
                                {
                                    Range = ranges.DoubleCol("Range")[r],
                                    Quality = ranges.DoubleCol("Quality")[r],
                                    Velocity = ranges.DoubleCol("Velocity")[r]
                                };
                                measurement.RangeData.Add(range);
                            }
                        }
                    } 
                    else
                    {
                        // We don't have this data available in the legacy CSV file,
                        // so lets just put the mean scan range in here and move on.
                        var range = new RangeCal.Proto.RangePoint()
                        {
                            Range = summary.DoubleCol("MeanScanRange")[i],
                            Quality = 0xFF, Velocity = 0
                        };
                        measurement.RangeData.Add(range);
                    }

                    DataSet.Analysis.InterferometerMeasurements.Add(measurement.InterferometerRange);
                    // The statistics come straight from the legacy summary rather than being
                    // recomputed from RangeData, so they stay as the legacy run reported them.
                    DataSet.Analysis.MeasurementMeans.Add(summary.DoubleCol("MeanScanRange")[i]);
                    DataSet.Analysis.MeasurementStdDevs.Add(summary.DoubleCol("StdDevScanRange")[i]);
                    DataSet.Analysis.MeasurementCounts.Add((uint)(summary.DoubleCol("NumRanges")[i]));
                    DataSet.Analysis.MeasurementMins.Add(summary.DoubleCol("MinRange")[i]);
                    DataSet.Analysis.MeasurementMaxs.Add(summary.DoubleCol("MaxRange")[i]);
                }

                // The fit is the only analysis value that is recomputed from the converted data.
                RecalcRegressionFit();
                IsRunning = false;
                Success = true;
                CurrentStep = DataSet.RailLocations.Count;
                // Converted data has no log folder, summary or data file associated with it.
                LogFolder = String.Empty;
                SummaryFileName = String.Empty;
                DataFileName = string.Empty;
            }
        }
        #endregion
        #region Charting and Plotting

        /// <summary>
        /// Renders a residual chart with whiskers showing the min to max of the
        /// underlying range data used to calculate this residual error.
        /// </summary>
        /// <param name="plot">The ScottPlot plot we will render into</param>
        /// <param name="detrend">True if we de-trend data</param>
        public void RenderResidualChart(Plot plot, bool detrend)
        {
            lock (_lock)
            {
                var type = DataSet.Type == RangeCalType.Calibration ? "Calibration" : "Verification";
                plot.Title(DataSet.LrName + " Range " + type + " - " + (detrend ? "De-Trended " : "") + "Residual Error vs LR Range");
                plot.XLabel("LR Range (" + UnitsHelper.LinearAbbrev + ")");
                plot.YLabel("Residual Error (microns)"); 
                double scale = UnitsHelper.LinearToUserFactor;

                var a = DataSet.Analysis;
                var m = DataSet.Measurements;

                // With de-trending off, only the slope is forced to 1; the fitted offset is still
                // applied in both cases.
                double detrendSlope = detrend ? DataSet.Analysis.FitSlope : 1.0;
                double detrendOffset = DataSet.Analysis.FitOffset;

                List<Box> boxes = [];
                for (int i = 0; i < m.Count; ++i)
                {
                    var nominal = a.MeasurementMeans[i];
                    var interferometer = a.InterferometerMeasurements[i];
                    // We don't detrend offset since...  If we left in an offset, that would mean we're
                    // compensating for a mis-specified linear scale factor.  Since we're here to verify
                    // that, we'd like the data fully corrected.
                    var err = (detrendSlope * nominal + detrendOffset - interferometer) * 1e6;
                    // The standard deviation is divided by the slope, while the min and max
                    // whiskers go through the same line as the residual.
                    var std = a.MeasurementStdDevs[i] / detrendSlope * 1e6;
                    var min = (detrendSlope * a.MeasurementMins[i] + detrendOffset - interferometer) * 1e6;
                    var max = (detrendSlope * a.MeasurementMaxs[i] + detrendOffset - interferometer) * 1e6;

                    boxes.Add(new Box()
                    {
                        Position = nominal * scale,
                        BoxMin = err - std,
                        BoxMax = err + std,
                        WhiskerMin = min,
                        WhiskerMax = max,
                        BoxMiddle = err,
                        Width = 100,
                    });
                }
                // The boxes are added only when there is at least one measurement.
                if (boxes.Count > 0)
                {
                    plot.Add.Boxes(boxes);
                }

                plot.Axes.AutoScale();
                plot.Legend.ManualItems.Clear();

            }
        }

        /// <summary>
        /// Renders a chart of the measured range residuals against the
        /// fitted line, together with the scale error specification limits.
        /// </summary>
        public void RenderMpeChart(Plot plot)
        {
            lock (_lock)
            {
                var type = IsCalibration ? "Calibration" : "Verification";
                var title = DataSet.LrName + " Range " + type + " - Measured Range Residuals";
                plot.XLabel("LR Range (" + UnitsHelper.LinearAbbrev + ")");
                plot.YLabel("Range Residual (microns)");

                // Nothing is plotted until there is a fit, i.e. at least two measurements.
                if (DataSet.Analysis.InterferometerMeasurements.Count > 0 && !double.IsNaN(DataSet.Analysis.FitSlope))
                {
                    double scale = UnitsHelper.LinearToUserFactor;
                    var a = DataSet.Analysis;
                    
                    // Calibration residuals use the fitted slope. Verification uses a slope of 1
                    // and keeps only the fitted offset.
                    double residualScale = IsCalibration ? a.FitSlope : 1.0;
                    double residualOffset = a.FitOffset;

                    // Apply a fit to the residuals.
                    // Slope correction is not applied if we're VERIFYING
                    // as that would make our residuals too small.
                    double[] interferometerX = a.InterferometerMeasurements.ToArray();
                    double[] measureY = a.MeasurementMeans.ToArray();
                    // This computes mean times scale plus offset minus interferometer range for
                    // each step, in range units, before the conversion to microns below.
                    double[] residualsY = measureY.Zip(interferometerX, (x, y) => (x,y)).Select(p => p.x*residualScale + residualOffset - p.y).ToArray();

                    var scatter = plot.Add.Scatter(measureY.Multiply(scale), residualsY.Multiply(1e6));
                    scatter.MarkerSize = 10;
                    scatter.LineWidth = 0;
                    scatter.LegendText = "Residual Error - Spec: 10.0 Microns";


                    double minMeasureY = DataSet.Analysis.MeasurementMeans.Min();
                    double maxMeasureY = DataSet.Analysis.MeasurementMeans.Max();

                    // The limit is 10 microns plus 2.5 microns per unit of range, matching the
                    // "2.5ppm" legend text. For example, at 3.0 it is 10 + 7.5 = 17.5 microns.
                    double upperSpecMinY = 10 + 2.5 * minMeasureY;
                    double upperSpecMaxY = 10 + 2.5 * maxMeasureY;
                    var p0 = new Coordinates(minMeasureY * scale, upperSpecMinY);
                    var p1 = new Coordinates(maxMeasureY * scale, upperSpecMaxY);
                    var dotted = plot.Add.Line(p0, p1);
                    dotted.MarkerSize = 0;
                    dotted.LineWidth = 2;
                    dotted.LinePattern = LinePattern.Dashed;
                    dotted.Color = Colors.Red;

                    // The lower limit mirrors the upper one about zero.
                    p0 = new Coordinates(minMeasureY * scale, -upperSpecMinY);
                    p1 = new Coordinates(maxMeasureY * scale, -upperSpecMaxY);
                    dotted = plot.Add.Line(p0, p1);
                    dotted.MarkerSize = 0;
                    dotted.LineWidth = 2;
                    dotted.LinePattern = LinePattern.Dashed;
                    dotted.Color = Colors.Red;

                    plot.Title(title + $" - Slope: {DataSet.Analysis.FitSlope:F8}, r² = {DataSet.Analysis.FitRSquared:F3}");

                }
                plot.Legend.ManualItems.Clear();
                // The spec-line legend entry is added even when no fit was plotted.
                plot.Legend.ManualItems.Add(new LegendItem() { LineColor = Colors.Red, MarkerSize=0, LineWidth=2, LinePattern=ScottPlot.LinePattern.Dashed, LabelText = "Scale Error - Spec: 2.5ppm (2-sigma)" });
                plot.ShowLegend();
                plot.Axes.AutoScale();
            }
        }

        /// <summary>
        /// Renders a chart of the interferometer ranges against the measured
        /// mean ranges, with the fitted line once a fit is available.
        /// </summary>
        public void RenderMeasurementChart(Plot plot)
        {
            lock (_lock)
            {
                var type = DataSet.Type == RangeCalType.Calibration ? "Calibration" : "Verification"; ;
                var title = DataSet.LrName + " Range " + type + " - Interferometer vs LRM Range";
                plot.Title(title);
                plot.XLabel("Measured Range (" + UnitsHelper.LinearAbbrev + ")");
                plot.YLabel("Interferometer (" + UnitsHelper.LinearAbbrev + ")");

                if (DataSet.Analysis.InterferometerMeasurements.Count > 0)
                {
                    double scale = UnitsHelper.LinearToUserFactor;
                    // Both axes are scaled the same way so the fitted slope, which has no units,
                    // still applies.
                    var scatter = plot.Add.Scatter(DataSet.Analysis.MeasurementMeans.Select(d => d * scale).ToArray(), DataSet.Analysis.InterferometerMeasurements.Select(d => d * scale).ToArray());
                    scatter.MarkerSize = 10;
                    scatter.LineWidth = 0;
                    if (!double.IsNaN(DataSet.Analysis.FitSlope))
                    {
                        double fitXMin = DataSet.Analysis.MeasurementMeans.Min() * scale;
                        // Only the offset is scaled, because x has already been converted to user
                        // units.
                        double fitYMin = fitXMin * DataSet.Analysis.FitSlope + (DataSet.Analysis.FitOffset * scale);
                        double fitXMax = DataSet.Analysis.MeasurementMeans.Max() * scale;
                        double fitYMax = fitXMax * DataSet.Analysis.FitSlope + (DataSet.Analysis.FitOffset * scale);

                        var p0 = new Coordinates(fitXMin, fitYMin);
                        var p1 = new Coordinates(fitXMax, fitYMax);
                        var dotted = plot.Add.Line(p0, p1);
                        dotted.MarkerSize = 0;
                        dotted.LineWidth = 2;
                        dotted.LinePattern = LinePattern.Dashed;

                        plot.Title(title + $" - Slope: {DataSet.Analysis.FitSlope:F8}, r² = {DataSet.Analysis.FitRSquared:F3}");

                    }
                }
                plot.Axes.AutoScale();
                plot.Legend.ManualItems.Clear();

            }

        }
        #endregion
        #region Legacy Range Rail Steps
        /// <summary>
        /// Rail steps for Range Cal (standard acceptance, 5 points all ranges).
        /// </summary>
        public static readonly double[] StandardRangeCalSteps =
        [
            00000 / 1e6, 100 / 1e6, 200 / 1e6, 300 / 1e6, 400 / 1e6, 500 / 1e6, 600 / 1e6, 700 / 1e6, 800 / 1e6, 900 / 1e6, 1000 / 1e6,
            350000 / 1e6, 350100 / 1e6, 350200 / 1e6, 350300 / 1e6, 350400 / 1e6, 350500 / 1e6, 350600 / 1e6, 350700 / 1e6, 350800 / 1e6, 350900 / 1e6, 351000 / 1e6,
            700000 / 1e6, 700100 / 1e6, 700200 / 1e6, 700300 / 1e6, 700400 / 1e6, 700500 / 1e6, 700600 / 1e6, 700700 / 1e6, 700800 / 1e6, 700900 / 1e6, 701000 / 1e6,
            1050000 / 1e6, 1050100 / 1e6, 1050200 / 1e6, 1050300 / 1e6, 1050400 / 1e6, 1050500 / 1e6, 1050600 / 1e6, 1050700 / 1e6, 1050800 / 1e6, 1050900 / 1e6, 1051000 / 1e6,
            1400000 / 1e6, 1400100 / 1e6, 1400200 / 1e6, 1400300 / 1e6, 1400400 / 1e6, 1400500 / 1e6, 1400600 / 1e6, 1400700 / 1e6, 1400800 / 1e6, 1400900 / 1e6, 1401000 / 1e6,
            1750000 / 1e6, 1750100 / 1e6, 1750200 / 1e6, 1750300 / 1e6, 1750400 / 1e6, 1750500 / 1e6, 1750600 / 1e6, 1750700 / 1e6, 1750800 / 1e6, 1750900 / 1e6, 1751000 / 1e6,
            2100000 / 1e6, 2100100 / 1e6, 2100200 / 1e6, 2100300 / 1e6, 2100400 / 1e6, 2100500 / 1e6, 2100600 / 1e6, 2100700 / 1e6, 2100800 / 1e6, 2100900 / 1e6, 2101000 / 1e6,
            2450000 / 1e6,  2450100 / 1e6, 2450200 / 1e6, 2450300 / 1e6, 2450400 / 1e6, 2450500 / 1e6, 2450600 / 1e6, 2450700 / 1e6, 2450800 / 1e6, 2450900 / 1e6, 2451000 / 1e6,
            2800000 / 1e6,  2800100 / 1e6, 2800200 / 1e6, 2800300 / 1e6, 2800400 / 1e6, 2800500 / 1e6, 2800600 / 1e6, 2800700 / 1e6, 2800800 / 1e6, 2800900 / 1e6, 2801000 / 1e6,
            3150000 / 1e6,  3150100 / 1e6, 3150200 / 1e6, 3150300 / 1e6, 3150400 / 1e6, 3150500 / 1e6, 3150600 / 1e6, 3150700 / 1e6, 3150800 / 1e6, 3150900 / 1e6, 3151000 / 1e6
        ];

        /// <summary>
        /// Rail steps for Range Ver (standard acceptance, 5 points all ranges).
        /// </summary>
        public static readonly double[] StandardRangeVerSteps =
        [
            00000 / 1e6, 100 / 1e6, 200 / 1e6, 300 / 1e6, 400 / 1e6, 500 / 1e6, 600 / 1e6, 700 / 1e6, 800 / 1e6, 900 / 1e6, 1000 / 1e6,
            500000 / 1e6, 500100 / 1e6, 500200 / 1e6, 500300 / 1e6, 500400 / 1e6, 500500 / 1e6, 500600 / 1e6, 500700 / 1e6, 500800 / 1e6, 500900 / 1e6, 501000 / 1e6,
            1000000 / 1e6, 1000100 / 1e6, 1000200 / 1e6, 1000300 / 1e6, 1000400 / 1e6, 1000500 / 1e6, 1000600 / 1e6, 1000700 / 1e6, 1000800 / 1e6, 1000900 / 1e6, 1001000 / 1e6,
            1500000 / 1e6, 1500100 / 1e6, 1500200 / 1e6, 1500300 / 1e6, 1500400 / 1e6, 1500500 / 1e6, 1500600 / 1e6, 1500700 / 1e6, 1500800 / 1e6, 1500900 / 1e6, 1501000 / 1e6,
            2000000 / 1e6, 2000100 / 1e6, 2000200 / 1e6, 2000300 / 1e6, 2000400 / 1e6, 2000500 / 1e6, 2000600 / 1e6, 2000700 / 1e6, 2000800 / 1e6, 2000900 / 1e6, 2001000 / 1e6,
            2500000 / 1e6, 2500100 / 1e6, 2500200 / 1e6, 2500300 / 1e6, 2500400 / 1e6, 2500500 / 1e6, 2500600 / 1e6, 2500700 / 1e6, 2500800 / 1e6, 2500900 / 1e6, 2501000 / 1e6,
            3000000 / 1e6, 3000100 / 1e6, 3000200 / 1e6, 3000300 / 1e6, 3000400 / 1e6, 3000500 / 1e6, 3000600 / 1e6, 3000700 / 1e6, 3000800 / 1e6, 3000900 / 1e6, 3001000 / 1e6
        ];
        #endregion
    }
}
