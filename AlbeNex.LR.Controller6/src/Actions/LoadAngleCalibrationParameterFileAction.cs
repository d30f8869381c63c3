/*
 * Loads an angle calibration parameter file into the controller's compensation configuration. The
 * file is parsed into a TMapper. If it loads, the current compensation config is read through the
 * internal synchronous call wrapper, updated from the mapper, and written back under a controller
 * lock. Execute queues WorkerFunc on the thread pool and reports the outcome later through
 * FireEventDone. ExecuteSync runs the same steps on the caller's thread and returns the result
 * object instead. Precheck runs the connection, busy and file checks ahead of time without taking
 * a lock.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// This is the LoadAngleCalibrationParameterFileAction class.
    /// </summary>
    class LoadAngleCalibrationParameterFileAction : Action, ILoadAngleCalibrationParameterFileAction
    {
        /// <summary>
        /// The a string to label the action
        /// </summary>
        private readonly string _label = "LoadAngleCalibrationParameterFile";

        public LoadAngleCalibrationParameterFileAction()
        {
        }

        /// <summary>
        /// The path is checked with File.Exists and then parsed by TMapper.ReadEmbParamFile.
        /// Execute captures its value when it queues the work, so changing it afterwards does not
        /// affect a run already queued.
        /// </summary>
        [Category("Input")]
        [Description("Angle Calibration Parameter File (with fully qualified path)")]
        public string ParameterFile
        {
            get;
            set;
        }

        /// <summary>
        /// Field 1 is the parameter file, and at least 2 fields are required.
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            // Field 0 is never read here. A null array or a one-field array returns false and
            // leaves ParameterFile unchanged.
            if (substrs == null || substrs.Length < 2)
                return false;
            ParameterFile = substrs[1];
            return true;
        }

        public override void Execute(IClrController controller)
        {
            // Passing no lock makes WorkerFunc acquire its own lock and dispose it when finished.
            Execute(controller, null);
        }

        /// <summary>
        /// A lock supplied by the caller stays owned by the caller: WorkerFunc uses it for
        /// GetConfig and SetConfig but never disposes it. This returns at once, and the result
        /// arrives only through the done event.
        /// </summary>
        public void Execute(IClrController controller, ILRLock lockLR = null)
        {
            try
            {
                //start a new thread so we don't hang the caller
                if (!ThreadPool.QueueUserWorkItem(WorkerFunc, new object[] { controller, ParameterFile, lockLR }))
                {
                    // A refused queue request is turned into an exception so it takes the same
                    // catch path as a thrown one. In that case WorkerFunc never runs, so no done
                    // event is fired.
                    throw new Exception("Unable to start action");
                }
            }
            catch (Exception ex)
            {
                MError.Cascade("Unable to start action", ex);
            }
        }

        /// <summary>
        /// Returns the first failing check in order: connection, busy, file existence, file
        /// validity. Nothing is locked, so the state can change before Execute runs. An unparseable
        /// file also yields FileDoesNotExist, the same code as a missing file.
        /// </summary>
        public ClrError Precheck(IClrController controller)
        {
            //check if controller is connected
            if (!controller.Session.Connection.Connected)
            {
                return ClrError.NotConnected;
            }

            //check if controller is busy
            if (controller.Session.IsBusy)
            {
                return ClrError.Busy;
            }

            //does parameter file exist
            if (!File.Exists(ParameterFile))
            {
                return ClrError.FileDoesNotExist;
            }

            //is parameter file valid
            TMapper tempMapper = new TMapper();
            // Validity is judged only by a full parse: Loaded is false afterwards when the content
            // could not be read as a parameter file.
            tempMapper.ReadEmbParamFile(ParameterFile);
            if (!tempMapper.Loaded)
            {
                return ClrError.FileDoesNotExist;
            }

            //all checks good return Ok
            return ClrError.Ok;
        }


        private void FireEventDoneError(ClrError err, string msg = null)
        {
            // When msg is null, the standard ErrorLookup text for err is used as the message.
            LoadAngleCalibrationParameterFileActionData data = new LoadAngleCalibrationParameterFileActionData(_label, err, msg ?? ErrorLookup.ErrorToString(err));
            FireEventDone(data);
        }

        public void WorkerFunc(object state)
        {
            // True means this method owns any lock it holds and must dispose it. It stays true
            // only when no lock was passed in; until then lockLR is null, so no dispose can
            // happen.
            var lockLRIsOwned = true;
            ILRLock lockLR = null;
            try
            {
                // state must be the three-element array Execute builds, in the order controller,
                // path, lock. Any other shape throws here and is reported as UnexpectedError by
                // the catch below.
                object[] args = (object[])state;
                var controller = (IClrController)args[0];
                var parameterFile = (string)args[1];
                lockLR = (ILRLock)args[2];
                lockLRIsOwned = lockLR == null;

                //check if controller is connected
                if (!controller.Session.Connection.Connected)
                {
                    FireEventDoneError(ClrError.NotConnected);
                    return;
                }

                //check if controller is busy
                if (controller.Session.IsBusy)
                {
                    FireEventDoneError(ClrError.Busy);
                    return;
                }

                if (lockLR == null)
                {
                    //acquire lockLR
                    lockLR = controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5), null);
                }
                if (lockLR == null)
                {
                    // A lock that could not be obtained is reported as Busy while the connection
                    // is still up, and as NotConnected if it dropped during the wait.
                    ClrError errCode = controller.Session.Connection.Connected ? ClrError.Busy : ClrError.NotConnected;
                    FireEventDoneError(errCode);
                    return;
                }



                //does parameter file exist
                if (!File.Exists(parameterFile))
                {
                    // A missing file and an unparseable file share the FileDoesNotExist code. Only
                    // the message tells them apart.
                    FireEventDoneError(ClrError.FileDoesNotExist, Resources.FileDoesNotExist);
                    return;
                }

                //is parameter file valid
                TMapper tempMapper = new TMapper();
                tempMapper.ReadEmbParamFile(parameterFile);
                if (!tempMapper.Loaded)
                {
                    FireEventDoneError(ClrError.FileDoesNotExist, Resources.InvalidFileFormat);
                    return;
                }

                //get controller wrapper
                var syncWrapperIn = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
                if (syncWrapperIn == null)
                {
                    FireEventDoneError(ClrError.GeneralException, Resources.UnableToAccessController);
                    return;
                }

                //this gets the configuration for the compensation table
                CfgCompensation compCfg = syncWrapperIn.GetConfig(ConfigType.C7XX_COMPENSATION, null, lockLR) as CfgCompensation;
                // Null covers both a failed read and a config object of another type.
                if (compCfg == null)
                {
                    FireEventDoneError(ClrError.GeneralException, Resources.UnableToGetCompensationConfiguration);
                    return;
                }

                //this updates the compensation table data with the tmapper
                tempMapper.ToCfgCompensation(compCfg);

                //this sets the compensation table data
                syncWrapperIn.SetConfig(compCfg, null, lockLR);

                // The owned lock is released before the done event fires, so it is already free
                // when listeners run. Setting it to null keeps the finally block from disposing it
                // a second time.
                if (lockLRIsOwned && lockLR != null)
                {
                    lockLR.Dispose();
                    lockLR = null;
                }

                LoadAngleCalibrationParameterFileActionData data = new LoadAngleCalibrationParameterFileActionData(_label, ClrError.Ok, ErrorLookup.ErrorToString(ClrError.Ok));
                FireEventDone(data);
            }
            catch (Exception ex)
            {
                // Same early release on failure, so the lock is free before the UnexpectedError
                // event fires.
                if (lockLRIsOwned && lockLR != null)
                {
                    lockLR.Dispose();
                    lockLR = null;
                }
                MError.Dismiss(ex);
                FireEventDoneError(ClrError.UnexpectedError, ex.Message);
            }
            finally
            {
                // Catches the early returns after the lock was acquired, such as a missing file or
                // a null config. Those paths never reach the release above.
                if (lockLRIsOwned && lockLR != null)
                {
                    lockLR.Dispose();
                }
            }
        }

        /// <summary>
        /// Blocks the caller and always takes its own lock, waiting up to 5 seconds; the using
        /// block releases it on every return. There is no connection check, so a lock failure is
        /// always reported as Busy. Exceptions from GetConfig or SetConfig reach the caller instead
        /// of becoming a result.
        /// </summary>
        public LoadAngleCalibrationParameterFileActionData ExecuteSync(IClrController controller)
        {
            using (ILRLock ctrlLock = controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5), null))
            {
                //acquire lockLR on controller
                if (ctrlLock == null)
                {
                    return new LoadAngleCalibrationParameterFileActionData(_label, ClrError.Busy, ErrorLookup.ErrorToString(ClrError.Busy));
                }

                //does parameter file exist
                if (!File.Exists(ParameterFile))
                {
                    return new LoadAngleCalibrationParameterFileActionData(_label, ClrError.FileDoesNotExist,
                                                                     Resources.FileDoesNotExist);
                }

                //is parameter file valid
                TMapper tempMapper = new TMapper();
                tempMapper.ReadEmbParamFile(ParameterFile);
                if (!tempMapper.Loaded)
                {
                    return new LoadAngleCalibrationParameterFileActionData(_label, ClrError.FileDoesNotExist,
                                                                     Resources.InvalidFileFormat);
                }

                //get controller wrapper
                var syncWrapperIn = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
                if (syncWrapperIn == null)
                {
                    return new LoadAngleCalibrationParameterFileActionData(_label, ClrError.GeneralException,
                                                                     Resources.UnableToAccessController);
                }

                //this gets the configuration for the compensation table
                CfgCompensation compCfg = syncWrapperIn.GetConfig(ConfigType.C7XX_COMPENSATION, null, ctrlLock) as CfgCompensation;
                if (compCfg == null)
                {
                    return new LoadAngleCalibrationParameterFileActionData(_label, ClrError.GeneralException,
                                                                     Resources.UnableToGetCompensationConfiguration);
                }

                //this updates the compensation table data with the tmapper
                tempMapper.ToCfgCompensation(compCfg);

                //this sets the compensation table data
                syncWrapperIn.SetConfig(compCfg, null, ctrlLock);


                // Ok is returned only after SetConfig completed without throwing.
                return new LoadAngleCalibrationParameterFileActionData(_label, ClrError.Ok,
                                                                         ErrorLookup.ErrorToString(ClrError.Ok));
            }
        }
    }
}
