/*
 * Runs one range calibration or verification pass. It reserves the LR controller, an
 * interferometer and a rail, steps the rail through the data set's locations, and at each stop
 * pairs an interferometer reading with an averaged LR range scan and environment readings.
 * ExecuteAsync owns the whole sequence and shares state with the helpers through _status and
 * StopRequested. Stop only sets the flag, and the loop checks it between its stages. Progress and
 * rail messages are logged and raised through RangeCalibrationProgress, every exit goes through
 * Finish, and results are saved after each step as well as at the end.
 */
using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.KeysightClient.Core;
using AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Operations
{
    /// <summary>
    /// Payload of every progress notification: the logged text and its level, the status object in
    /// use when the event was raised, and a flag set only after a step has added a measurement.
    /// </summary>
    class RangeCalibrationProgressEventArgs : EventArgs
    {
        public string Message;
        public LogLevel Level;
        public RangeCalibrationStatus Status;
        public bool NewMeasurementAvailable;

        /// <summary>
        /// Level defaults to Info, matching RaiseProgressEvent, which is the only place in this
        /// code that builds these arguments.
        /// </summary>
        public RangeCalibrationProgressEventArgs(string message, RangeCalibrationStatus status, bool newMeasurementAvailable, LogLevel level = LogLevel.Info)
        {
            Message = message;
            Level = level;
            Status = status;
            NewMeasurementAvailable = newMeasurementAvailable;
        }
    }

    /// <summary>
    /// Drives a calibration or verification run against one controller and one pair of
    /// interferometer and rail devices; a single instance can run again, because ExecuteAsync
    /// replaces the status and clears the stop flag on each call.
    /// </summary>
    class RangeCalibrationOperation
    {
        public Controller Controller { get; }

        private ICalibrationInterferometerController _interferometer;
        private ICalibrationRailController _rail;

        public RangeCalibrationOperation(Controller controller, ICalibrationInterferometerController interferometer, ICalibrationRailController rail)
        {
            _interferometer = interferometer;
            _rail = rail;

            Controller = controller;
            // Placeholder status, so Stop or Finish called before any run still has an object to
            // report; ExecuteAsync replaces it with the caller's status.
            _status = new RangeCalibrationStatus();
        }

        /// <summary>
        /// Raised synchronously on whatever thread calls RaiseProgressEvent, including the thread
        /// that runs the rail's status callback.
        /// </summary>
        public event EventHandler<RangeCalibrationProgressEventArgs> RangeCalibrationProgress;

        //Stops the currently running step
        public void Stop()
        {
            // Repeated presses neither raise a second message nor change anything. The flag is
            // only read at checkpoints, so a stop takes effect after the current move, settle wait
            // or scan returns.
            if (StopRequested)
            {
                return;
            }
            StopRequested = true;
            RaiseProgressEvent("Stop requested by operator.");
        }

        /// <summary>
        /// ExecuteAsync resets this to false after it has created the log folder, so a Stop issued
        /// before that point in a new run is discarded.
        /// </summary>
        public bool StopRequested { get; private set; }

        private RangeCalibrationStatus _status;

        private void RaiseProgressEvent(string logMessage, bool newMeasurement = false, LogLevel logLevel = LogLevel.Info)
        {
            LogManager.GetLogger().Log(logLevel, logMessage);
            // Logging comes first, so the message is recorded even when nobody subscribes to the
            // event.
            RangeCalibrationProgress?.Invoke(this, new RangeCalibrationProgressEventArgs(logMessage, _status, newMeasurement, logLevel));
        }

        /// <summary>
        /// Same path as a normal finish, only logged and reported at Error level.
        /// </summary>
        private void Abort(string message)
        {
            Finish(message, LogLevel.Error);
        }

        /// <summary>
        /// Used on success, stop and failure alike. The locks are passed only on the success path,
        /// where the using blocks are still open. On the stop and error paths the locks have
        /// already been disposed, so null is passed.
        /// </summary>
        private void Finish(string? message = null, LogLevel level = LogLevel.Info, ILrLock? railLock = null, ILrLock? interferometerLock = null)
        {
            // Detached before the IsRunning check, so the rail handler is removed even when the
            // run never reached the point of marking itself running again.
            _rail.OnStatusUpdate -= Device_OnStatusUpdate;

            // IsRunning guards against disconnecting twice and reporting a second final message
            // for the same run.
            if (_status.IsRunning)
            {
                _interferometer.Disconnect(interferometerLock);
                _rail.Disconnect(railLock);
                _status.IsRunning = false;
                if (message != null)
                    RaiseProgressEvent(message, logLevel: level);
            }
        }

        /// <summary>
        /// Turning a stop into OperationCanceledException unwinds the lock using blocks and lands
        /// in ExecuteAsync's cancel handler, which reports "Stopped." instead of an error.
        /// </summary>
        private void CheckStopRequestedThrow()
        {
            if (StopRequested)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Decides the folder and file names and the scan compensations; the simulated length
        /// coefficient reads _status.IsCalibration instead.
        /// </summary>
        private bool IsCalibration => _status.DataSet.Type == RangeCalType.Calibration;

        //Executed each time the user presses one of the step buttons throughout the calibration/verification procedure
        public async Task ExecuteAsync(RangeCalibrationStatus status)
        {
            // The caller's status object is mutated throughout the run and is the one handed to
            // every progress event.
            _status = status;

            // Success stays false unless every step and the final save complete, so an aborted or
            // stopped run is never marked successful.
            _status.Success = false;
            _status.IsRunning = true;

            using var logger = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(ExecuteAsync));

            //Folder and filename for the range measurements.
            var calOrVerFull = IsCalibration ? "Calibration" : "Verification";
            var calOrVerShort = IsCalibration ? "cal" : "ver";

            try
            {
                // The window size is copied into the data set, so the saved results record the
                // averaging that was applied to them.
                var windowSize = Context.Instance.ApplicationSettings.ToolkitCalibration.RangeCalibrationFilterWindowSize;
                _status.DataSet.FilterWindowSize = windowSize;
                RaiseProgressEvent($"Range {calOrVerFull} fixed-window averaging size: {windowSize} (advanced filtering disabled).");

                DateTime timeStamp = DateTime.Now;
                // One time stamp names the folder and both files, so they match even if the clock
                // crosses a boundary between calls. The folder sits under the measurements path
                // for this controller's host.
                _status.LogFolder = Directory.CreateDirectory(Path.Combine(PathHelper.LrFolder(PathHelper.LrFilePath.Measurements, Controller.HostName), PathHelper.NameWithDate("Range" + calOrVerFull, Datetime: timeStamp, Host: Controller.HostName))).FullName;
                _status.SummaryFileName = Path.Combine(_status.LogFolder, PathHelper.NameWithDate("Range" + calOrVerFull + "_Summary", ".csv", timeStamp));
                _status.DataFileName = Path.Combine(_status.LogFolder, PathHelper.NameWithDate("Range" + calOrVerFull, ".rg" + calOrVerShort, timeStamp));

                RaiseProgressEvent("Log folder will be: " + _status.LogFolder);
                RaiseProgressEvent("Summary CSV file will be: " + _status.SummaryFileName);
                RaiseProgressEvent("Full data file will be: " + _status.DataFileName);

                // Cleared only after the log paths exist and before any device is touched, so the
                // first checkpoint sees the state of this run.
                StopRequested = false;

                if (!Controller.IsConnected)
                {
                    throw new Exception("No connection to LaserRadar.");
                }

                // The three locks are taken in a fixed order, controller, interferometer, then
                // rail, and each is released in reverse order when its block ends. If any lock is
                // refused, the run aborts with a busy message before any device is connected.
                using (var controllerLock = Controller.TryLock())
                {
                    if (!controllerLock.IsLocked)
                        throw new Exception("LR is busy.");

                    using (var keysightLock = _interferometer.TryLock())
                    {
                        if (!keysightLock.IsLocked)
                            throw new Exception("The interferometer is busy.");

                        using (var ariesLock = _rail.TryLock())
                        {
                            if (!ariesLock.IsLocked)
                                throw new Exception("The rail is busy.");

                            //Setup rail event handler
                            _rail.OnStatusUpdate += Device_OnStatusUpdate;

                            //Connect to the keysight - it is no longer guaranteed that we will already be connected when we get here
                            //Also, we might need to change the soft window size based on the measurement range
                            RaiseProgressEvent("Attempting connection to Keysight.");
                            // A failed connection throws, so the run stops here before the rail is
                            // connected or moved.
                            if (_interferometer.Connect(1024))
                            {
                                RaiseProgressEvent("Keysight Connected.");
                            }
                            else
                            {
                                throw new Exception("Could not connect to Keysight device.");
                            }

                            //Connect to the Aries (rail)
                            RaiseProgressEvent("Attempting connection to Aries rail at " + _status.DataSet.RailIpAddress + ".");
                            // The rail address comes from the data set, and the rail lock is
                            // passed so the connection is made under this run's reservation.
                            if (_rail.Connect(_status.DataSet.RailIpAddress, ariesLock))
                            {
                                RaiseProgressEvent("Aries Connected.");
                            }
                            else
                            {
                                throw new Exception("Could not connect to the rail device.");
                            }

                            //Move the rail back to its home position (within 1 arcsec to LR axis, and set to 0 velocity) for better repeatability, etc.
                            //We also take this opportunity to wait for the rail to stabilize (vibration, drift, etc.) at the nominal 0 position.
                            if (_status.DataSet.AutoHomeEnabled)
                            {
                                RaiseProgressEvent("Resetting rail to home position.");
                                // The rail is homed before measuring and again after the last
                                // step, and only when auto-home is enabled. Otherwise the run
                                // starts from wherever the rail already is.
                                _rail.Reset(175.0, _status.DataSet.RailVelocity, ariesLock);
                            }

                            RaiseProgressEvent($"Allowing rail to settle after arriving at home position ({(int)_status.DataSet.WaitTimeMs} ms...)");
                            // The settle wait runs whether or not the rail was homed and blocks
                            // the calling thread for the full WaitTimeMs; a stop requested
                            // meanwhile is seen only at the next checkpoint.
                            Thread.Sleep((int)_status.DataSet.WaitTimeMs);

                            //Set the current rail position as the 0.0 interferometer zero range position
                            RaiseProgressEvent("Setting current rail position as new interferometer home position.");
                            // Zeroing the interferometer here makes its readings relative to this
                            // starting position, which the loop treats as nominal range 0.0.
                            _interferometer.SetHome(0.0, keysightLock, default);

                            RaiseProgressEvent("Beginning measurements.");
                            // The velocity is set once, so every relative move in the loop uses
                            // the data set's rail velocity.
                            _rail.SetMoveVelocity(_status.DataSet.RailVelocity, ariesLock);

                            CheckStopRequestedThrow();

                            //Move the rail to the desired location and take a measurement using both the interferometer and LR
                            double curRailLocation = 0.0;
                            Random simRandom = new Random();
                            // curRailLocation starts at 0.0 to match the interferometer home. Each
                            // step moves by the difference from the previous target, not from a
                            // measured position.
                            for (int i = 0; i < _status.NumSteps; i++)
                            {
                                try
                                {
                                    //Go for a relative move to the next position
                                    var nextRailPosition = _status.DataSet.RailLocations[i];
                                    // Example: locations 0.0, 2.5, 5.0 give deltas 0, 2500 and
                                    // 2500. A later location of 2.5 after 5.0 gives -2500.
                                    double deltaRailMove = (nextRailPosition - curRailLocation) * 1000; //relative move distance, in mm (every call to rail.Move() is relative, in the direction specified)
                                    curRailLocation = nextRailPosition; //allow tracking of the commanded target rail position (aka nominal range)

                                    _status.CurrentStep = i + 1;

                                    CheckStopRequestedThrow();

                                    // A step whose location equals the previous one issues no
                                    // move; it still waits, measures and records a reverse flag of
                                    // forward, because the delta is exactly 0.
                                    if (deltaRailMove != 0.0)
                                    {
                                        // The sign is inverted before the move, so a positive
                                        // delta, meaning increasing nominal range, is commanded as
                                        // a negative relative move.
                                        _rail.Move(-deltaRailMove, ariesLock);
                                    }

                                    CheckStopRequestedThrow();

                                    //Wait for the rail to settle (vibration, drift, etc.)
                                    Thread.Sleep((int)_status.DataSet.WaitTimeMs);

                                    CheckStopRequestedThrow();

                                    //Take the measurement
                                    var measurementData = new RangeCalMeasurement()
                                    {
                                        NominalRange = curRailLocation,
                                        InterferometerRange = _interferometer.Measure(curRailLocation, false, keysightLock)
                                    };

                                    RaiseProgressEvent($"Nominal Range: {UnitsHelper.LinearToUserStr(measurementData.NominalRange)}");
                                    RaiseProgressEvent($"Interferometer Range: {UnitsHelper.LinearToUserStr(measurementData.InterferometerRange)}");

                                    CheckStopRequestedThrow();

                                    measurementData.Time = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow);
                                    // A zero or positive delta counts as forward; only a move back
                                    // to a smaller location is recorded as a reverse step.
                                    measurementData.IsForwardStep = deltaRailMove >= 0;

                                    try
                                    {
                                        //add a length-dependent coefficient to the simulated results, to make the output more realistic.
                                        double computedLengthCoefficient = _status.IsCalibration ? 0.975 : 1.0;
                                        // Example: NextDouble gives 0 up to 1, so this coefficient
                                        // lies from 0.9999975 up to 1.0000025. In a calibration it
                                        // is multiplied by 0.975, so a nominal range of 5.0 scans
                                        // near 5.0 / 0.975 + 0.6, about 5.728.
                                        double simulatedMaCoefficient = (simRandom.NextDouble() - 0.5) * 0.000005 + 1.0;
                                        double normalizationCoefficient = simulatedMaCoefficient * computedLengthCoefficient;

                                        // The simulator scans at a range computed from the nominal
                                        // position. Real hardware scans at the status's focus
                                        // stage position, flagged as counts. Both scans end with a
                                        // 2-second pause.
                                        var tr = Controller.IsSimulator ?
                                            new TrajectoryRequestBuilder(double.NaN, double.NaN, (measurementData.NominalRange / normalizationCoefficient) + 0.6)
                                                .Pause(TimeSpan.FromSeconds(2)).ToTrajectoryRequest() : //spline fit requires a little extra coverage, when passing in a fixed range.
                                            new TrajectoryRequestBuilder(double.NaN, double.NaN, (double)_status.FocusStagePosition)
                                                .SetRangeInCountsFlag()
                                                .Pause(TimeSpan.FromSeconds(2)).ToTrajectoryRequest();
                                        // Calibration scans use no compensations and verification
                                        // scans use all of them. Advanced filtering is switched
                                        // off in both cases, as the opening message states.
                                        var options = new ScanPathAsyncOptions
                                        {
                                            Compensations = IsCalibration ? Comm11.Core.Compensations.None : Comm11.Core.Compensations.All,
                                            EnableAdvancedFiltering = false
                                        };
                                        var scanPoints = await Controller.ScanPathAsync(tr, controllerLock, options);
                                        logger.Checkpoint($"Finished collecting scan data (step i = {i})");

                                        //Get range info from middle of pause by filtering scan point index == 2
                                        var pausePoints = scanPoints.Where(p => p.Index == 2).ToList();
                                        // The averaged points, not the raw pause points, become
                                        // the step's range data, so n in the step report counts
                                        // windows.
                                        var averagedPoints = pausePoints.ApplyFixedWindowAverage(windowSize);
                                        // This exception is thrown inside the try below, so it
                                        // reaches the operator wrapped as "LR range measurement
                                        // failed", and then again with the rail step number.
                                        if (averagedPoints.Count == 0)
                                            throw new Exception($"LR range measurement returned no complete averaging windows (raw points: {pausePoints.Count}, window size: {windowSize}).");

                                        measurementData.RangeData.AddRange(averagedPoints.Select(p => new RangePoint
                                        {
                                            Range = p.Range,
                                            Quality = p.Quality,
                                            Velocity = p.Velocity
                                        }));
                                        logger.Checkpoint($"m.RangeData has {measurementData.RangeData.Count} points (step i = {i})");
                                    }
                                    catch (TimeoutException)
                                    {
                                        // The timeout is rethrown as a plain Exception, so it
                                        // reaches the step handler below as an ordinary failure
                                        // and not as a cancel.
                                        throw ExceptionHelper.Log(new Exception("LR range measurement timed out."), logLevel: LogLevel.Error);
                                    }
                                    catch (Exception e)
                                    {
                                        // The original exception is kept as the inner exception,
                                        // and its message is repeated in the new text for the
                                        // operator.
                                        throw ExceptionHelper.Log(new Exception("LR range measurement failed: " + e.Message, e), logLevel: LogLevel.Error);
                                    }

                                    //Collect environment data over the exact measurement period
                                    logger.Checkpoint($"Collecting Environment... (step i = {i})");
                                    // Environment readings are taken after the scan returns, once
                                    // per step.
                                    measurementData.Environment = CollectEnvironment();

                                    //Add the measured data to our new measurement collection (saving is performed from within)
                                    logger.Checkpoint($"Adding measurement data to collection (step i = {i})");
                                    // The mean and standard deviation below are read by step index
                                    // i right after this call, so this call must leave the
                                    // analysis holding an entry for the step just added.
                                    _status.AddMeasurementData(measurementData);
                                    var curMeanStr = UnitsHelper.LinearToUserStr(_status.DataSet.Analysis.MeasurementMeans[i]);
                                    var curStdDevStr = UnitsHelper.LinearToUserStr(_status.DataSet.Analysis.MeasurementStdDevs[i]);
                                    RaiseProgressEvent($"Scan Range Mean: {curMeanStr}, StdDev: {curStdDevStr}, n={measurementData.RangeData.Count}", newMeasurement: true);

                                    //Write per-step data logs immediately after the measurement is added
                                    _status.WriteMeasurementCsv(i);
                                    // The step's CSV, the summary and the full data set are all
                                    // written before the next step starts, not only when the run
                                    // ends.
                                    _status.WriteSummaryCsv();
                                    _status.Save();

                                    RaiseProgressEvent($"Step {_status.CurrentStep} of {_status.NumSteps} completed.");
                                }
                                catch (OperationCanceledException)
                                {
                                    // A stop passes through unchanged so the outer handler treats
                                    // it as a stop. Any other failure ends the whole loop, because
                                    // no step is retried.
                                    throw; //just allow a cancel operation to go through directly and stop the loop
                                }
                                catch (Exception e)
                                {
                                    // Example: a failed scan at the third location reaches the
                                    // operator as "Aborting Range Calibration: Error at rail step
                                    // 3: LR range measurement failed: ...".
                                    throw new Exception($"Error at rail step {i + 1}: {e.Message}", e);
                                }
                            }

                            //Take rail back to zero (within 1 arcsec to LR axis, and set to 0 velocity)
                            if (_status.DataSet.AutoHomeEnabled)
                            {
                                // No stop checkpoint follows the last step, so a stop requested
                                // during its final stage still lets the rail home and the run be
                                // marked successful.
                                RaiseProgressEvent("Resetting rail to home position.");
                                _rail.Reset(175.0, _status.DataSet.RailVelocity, ariesLock);
                            }

                            RaiseProgressEvent("Full data file saved to: " + _status.DataFileName);

                            //Mark as successful and save data (this overwrites the already saved version of the data with the new bool)
                            _status.Success = true;
                            // This second save records Success = true over the copy already saved
                            // after the last step.
                            _status.Save();

                            //Completed successfully
                            Finish($"Range {calOrVerFull} measurements completed successfully.", railLock: ariesLock, interferometerLock: keysightLock);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Reached after the using blocks have released all three locks, so the devices are
                // disconnected without them.
                Finish("Stopped.");
            }
            catch (Exception e)
            {
                // Abort reports the message and disconnects; the exception is then dismissed and
                // logged, not rethrown, so the returned task completes normally even when the run
                // fails.
                Abort($"Aborting Range {calOrVerFull}: " + e.Message);
                ExceptionHelper.Dismiss(e, $"Dismissing exception that caused Aborting Range {calOrVerFull}: " + e.Message, LogLevel.Error);
                return;
            }
        }

        //Maps rail status events directly to the calibration status events
        private void Device_OnStatusUpdate(object sender, DataEventArgs<string> e)
        {
            // Each rail status string is forwarded as an Info progress message with the current
            // status.
            RaiseProgressEvent(e.Data);
        }

        //Collects environment data for whatever events are currently filled in
        private RangeCalEnvironment CollectEnvironment()
        {
            // Each reading is a snapshot of the controller's current sensor value under the name
            // given; the record has no averaging over the scan.
            var ret = new RangeCalEnvironment
            {
                BoardTopTemp = Controller.Environment.GetCurrentSensorValue("brd_ctr_top_1_temp_c"),
                BoardBottomTemp = Controller.Environment.GetCurrentSensorValue("brd_ctr_btm_1_temp_c"),
                Thermistor1Temp = Controller.Environment.GetCurrentSensorValue("thermistor_TSENSE_EXT1_voltage"),
                Thermistor2Temp = Controller.Environment.GetCurrentSensorValue("thermistor_TSENSE_EXT2_voltage"),
                Thermistor3Temp = Controller.Environment.GetCurrentSensorValue("thermistor_TSENSE_EXT3_voltage"),
                IoaBottomTemp = Controller.Environment.GetCurrentSensorValue("IOA Bottom"),
                Fiber1Temp = Controller.Environment.GetCurrentSensorValue("Fiber Temperature"),

                IcsmModuleTemp = Controller.Environment.GetCurrentSensorValue("iCSM_module_temp_c"),
                IcsmDriverTemp = Controller.Environment.GetCurrentSensorValue("iCSM_driver_brd_temp_c"),
                IcsmTecBaseTemp = Controller.Environment.GetCurrentSensorValue("LRM TEC Base"),

                HeadTemp = Controller.Environment.GetCurrentSensorValue("Head"),
                AirPressure = Controller.Environment.GetCurrentSensorValue("Pressure"),
                Humidity = Controller.Environment.GetCurrentSensorValue("Humidity"),
                HygroTemp = Controller.Environment.GetCurrentSensorValue("Temperature")
            };

            // Each call returns a new environment record, which becomes part of the measurement
            // passed to AddMeasurementData.
            return ret;
        }
    }
}
