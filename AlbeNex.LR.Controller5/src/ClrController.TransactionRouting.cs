/*
 * Routes each transaction received from the session to a typed result event and provides the
 * outgoing position and focus commands whose codes those events report. OnReceivedTransaction
 * first switches on the transaction's ClrCode. Laser-pointing and lock replies are switched a
 * second time by target type. Each event is raised only when it has subscribers, and every path
 * then ends with the generic _clrtxn event. Every send method has a lock-less overload that passes
 * a null lock. Each send method returns the PreconditionCheck error as an int without sending when
 * that error is not NONE; otherwise it builds a transaction, hands it to _sess.SendTxn and returns
 * that call's result.
 */
namespace AlbeNex.LR.Controller5
{
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Comm5;
    using AlbeNex.LR.CabinetLib;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Core5;

    internal partial class ClrController : IClrControllerInternal, IClrController
    {
        #region Private methods
        /// <summary>
        /// Dispatches one incoming transaction. Each case wraps the same transaction in an
        /// event-args type matching the interface its subscribers expect. Codes with no case fall
        /// through silently. Every break, including those in nested switches, still reaches the
        /// _clrtxn raise at the end, so general listeners see each transaction after any specific
        /// handler has run.
        /// </summary>
        private void OnReceivedTransaction(object sender, TxnEventArgs e)
        {
            switch (e.Txn.ClrCode)
            {
                // Six motion and position codes share one event. A _getpos subscriber must read
                // the transaction's code to tell a SetPosition reply from a MoveTo or
                // TrackPosition reply.
                case ClrCode.GetPosition:
                case ClrCode.SearchForTarget:
                case ClrCode.SetPosition:
                case ClrCode.MoveTo:
                case ClrCode.MoveIncrement:
                case ClrCode.TrackPosition:
                    if (_getpos != null)
                    {
                        _getpos(this, new ClrEventArgsTxn<ITxnClrPosition>(e.Txn));
                    }
                    break;
                // Pointing replies are split again by target type, because each type has its own
                // result event and, for some, its own derived measurement interface.
                case ClrCode.PointLaserToTarget:
                    ITxnClrMeasure l = null;
                    // An error transaction is marked unsuccessful, and the break leaves the outer
                    // switch. No per-target event fires, but _clrtxn still does.
                    if (e.Txn is ITxnClrMeasure)
                    {
                        l = e.Txn as ITxnClrMeasure;
                    }
                    else if (e.Txn is ITxnError)
                    {
                        ((Txn)e.Txn).Success = false;
                        break;
                    }

                    switch (l.TargetType)
                    {
                        case TargetType.SMR:
                        // This unnamed target type value is handled exactly like SMR.
                        case (TargetType)101:
                            ClrEventArgsTxn<ITxnClrMeasure> eaMeasurement = new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn);
                            // A Quality below 50 marks the measurement failed, and the quality
                            // value itself is converted to a ClrError code. For example, Quality
                            // 12 yields ClrError value 12 and the text ErrorLookup gives for it.
                            if (l.Quality < 50)
                            {
                                // Setting Success changes the shared transaction object, so every
                                // later subscriber, including _clrtxn, sees the failure.
                                Txn txn = e.Txn as Txn;
                                txn.Success = false;
                                ClrError err = (ClrError)(int)(l.Quality + 0);
                                eaMeasurement.Error = new TxnError(err, ErrorLookup.ErrorToString(err));
                            }
                            // The full-ball-flag warning is raised for each SMR-type pointing
                            // result while the session flag is set, whatever the quality.
                            if (_sess.IsFullBallFlagEnabled)
                            {
                                FireGeneralNotification(GeneralNotificationLevel.Warning, Properties.Resources.FullBallFlagEnabledWarning);
                            }
                            // The args may carry the quality error set above, so a low-quality
                            // result still reaches _rwp rather than being dropped.
                            if (_rwp != null)
                            {
                                _rwp(this, eaMeasurement);
                            }
                            break;
                        // Trihedral results are wrapped as ITxnClrMeasureTrihedral, not the plain
                        // measurement interface used by most other target types.
                        case TargetType.Trihedral:
                            if (_trihedralResult != null)
                            {
                                _trihedralResult(this, new ClrEventArgsTxn<ITxnClrMeasureTrihedral>(e.Txn));
                            }
                            break;
                        case TargetType.ACRR:
                            if (_acrresult != null)
                            {
                                _acrresult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        case TargetType.AFR:
                            if (_afrResult != null)
                            {
                                _afrResult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        case TargetType.ADM:
                            if (_admresult != null)
                            {
                                _admresult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        // Three target types share _srrresult. The same event is also reached from
                        // the LockLaserToTarget2 SurfacePoint branch when _pviRouting is
                        // SurfacePointEnhanced.
                        case TargetType.SRR:
                        case TargetType.FRR:
                        case TargetType.SRRExtended:
                            if (_srrresult != null)
                            {
                                _srrresult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        case TargetType.SVI:
                            if (_sviResult != null)
                            {
                                _sviResult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        // Retro-reflector search results get their own derived measurement
                        // interface in the args.
                        case TargetType.RetroReflector:
                            if (_searchForRetroReflectorResult != null)
                            {
                                _searchForRetroReflectorResult(this, new ClrEventArgsTxn<ITxnClrMeasureRetroReflector>(e.Txn));
                            }
                            break;
                        // A Focus target goes to the same _waitFocusResult event as the WaitFocus
                        // codes, wrapped in plain ClrEventArgs.
                        case TargetType.Focus:
                            if (_waitFocusResult != null)
                            {
                                _waitFocusResult(this, new ClrEventArgs(e.Txn));
                            }
                            break;
                        // Unrecognised target types are marked unsuccessful and raise no specific
                        // event, leaving only the generic _clrtxn notification.
                        default:
                            ((Txn)e.Txn).Success = false;
                            break;
                    }
                    break;
                case ClrCode.LockLaserToTarget2:                   // used for SRR measurements
                    // Unlike PointLaserToTarget, a non-measurement reply here is neither marked
                    // failed nor routed. It only reaches _clrtxn.
                    if (!(e.Txn is ITxnClrMeasure))
                    {
                        break;
                    }

                    l = e.Txn as ITxnClrMeasure;
                    switch (l.TargetType)
                    {
                        case TargetType.Spherical:
                            if (_sphericalLockResult != null)
                            {
                                _sphericalLockResult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        case TargetType.PVI:
                            if (_pviResult != null)
                            {
                                _pviResult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                            }
                            break;
                        // SurfacePoint results have no fixed destination. The _pviRouting field
                        // picks one of three events. A value outside these three cases leaves the
                        // result to _clrtxn only.
                        case TargetType.SurfacePoint:
                            switch (_pviRouting)
                            {
                                case PVIRouting.PVI:
                                    if (_surfacePointPviResult != null)
                                    {
                                        _surfacePointPviResult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                                    }
                                    break;
                                case PVIRouting.SVI:
                                    if (_sviResult != null)
                                    {
                                        _sviResult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                                    }
                                    break;
                                case PVIRouting.SurfacePointEnhanced:
                                    if (_srrresult != null)
                                    {
                                        _srrresult(this, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
                                    }
                                    break;
                            }
                            break;
                        // Other target types under this code raise no specific event and keep
                        // their Success value unchanged.
                        default:
                            break;
                    }
                    break;
                // The handler here receives the sender passed into this method rather than this
                // controller, as the InvalidTarget case below also does.
                case ClrCode.WaitFocus:
                case ClrCode.WaitFocusComplete:
                    if (_waitFocusResult != null)
                    {
                        _waitFocusResult(sender, new ClrEventArgs(e.Txn));
                    }
                    break;
                // Get and Set replies share one event and one args type here, as do the Get/Clr
                // pairs and the camera and focus-stage pairs below.
                case ClrCode.GetFocusLimits:
                case ClrCode.SetFocusLimits:
                    if (_focusLimitsResult != null)
                    {
                        _focusLimitsResult(this, new ClrEventArgsTxn<ITxnClrFocusLimits>(e.Txn));
                    }
                    break;
                case ClrCode.EnableAutoFocus:
                    if (_enableAutoFocusResult != null)
                    {
                        _enableAutoFocusResult(this, new ClrEventArgs(e.Txn));
                    }
                    break;
                case ClrCode.DisableAutoFocus:
                    if (_disableAutoFocusResult != null)
                    {
                        _disableAutoFocusResult(this, new ClrEventArgs(e.Txn));
                    }
                    break;
                case ClrCode.ReconnectTracker:
                     if (_reconnectTrackerResult != null)
                     {
                         _reconnectTrackerResult(this, new ClrEventArgs(e.Txn));
                     }
                     break;

                case ClrCode.GetLinearization:
                    if (_getLinearizationResult != null)
                    {
                        _getLinearizationResult(this, new ClrEventArgsTxn<ITxnClrLinearization>(e.Txn));
                    }
                    break;
                case ClrCode.GetConfiguration:
                case ClrCode.SetConfiguration:
                    if (_configurationResult != null)
                    {
                        _configurationResult(this, new ClrEventArgsTxn<ITxnClrConfiguration>(e.Txn));
                    }
                    break;
                case ClrCode.GetConfigIds:
                    if (_getConfigIdsResult != null)
                    {
                        _getConfigIdsResult(this, new ClrEventArgsTxn<ITxnConfigIds>(e.Txn));
                    }
                    break;
                case ClrCode.SendConfigIds:
                    if (_sendConfigIdsResult != null)
                    {
                        _sendConfigIdsResult(this, new ClrEventArgs(e.Txn));
                    }
                    break;
                case ClrCode.GetLaserControlData:
                    if (_getLaserControlDataResult != null)
                    {
                        _getLaserControlDataResult(this, new ClrEventArgsTxn<ITxnLaserIntensity>(e.Txn));
                    }
                    break;
                case ClrCode.EnableRedLaserFocusMode:
                    if (_enableRedLaserFocusResult != null)
                    {
                        _enableRedLaserFocusResult(this, new ClrEventArgsTxn<ITxnClrEnableRedLaserFocus>(e.Txn));
                    }
                    break;
                // SendLaserIntensity replies reuse the GetLaserControlData event and args type, so
                // one subscriber receives both kinds.
                case ClrCode.SendLaserIntensity:
                    if (_getLaserControlDataResult != null)
                    {
                        _getLaserControlDataResult(this, new ClrEventArgsTxn<ITxnLaserIntensity>(e.Txn));
                    }
                    break;
                case ClrCode.SetSigProcParams:
                case ClrCode.ClrSigProcParams:
                    if (_setSigProcResult != null)
                    {
                        _setSigProcResult(this, new ClrEventArgsTxn<ITxnClrSigProc>(e.Txn));
                    }
                    break;
                case ClrCode.GetEnvironmentSensors:
                case ClrCode.ClrEnvironmentSensors:
                    if (_getEnvSensorsResult != null)
                    {
                        _getEnvSensorsResult(this, new ClrEventArgsTxn<ITxnClrEnvironment>(e.Txn));
                    }
                    break;
                case ClrCode.GetExtProbeData:
                case ClrCode.ClrExtProbeData:
                    if (_getExtProbesResult != null)
                    {
                        _getExtProbesResult(this, new ClrEventArgsTxn<ITxnClrExtProbes>(e.Txn));
                    }
                    break;
                case ClrCode.GetCameraFocus:
                case ClrCode.SetCameraFocus:
                    if (_getCameraFocus != null)
                    {
                        _getCameraFocus(this, new ClrEventArgsTxn<ITxnClrCameraFocus>(e.Txn));
                    }
                    break;
                case ClrCode.GetCameraZoom:
                case ClrCode.SetCameraZoom:
                    if (_getCameraZoom != null)
                    {
                        _getCameraZoom(this, new ClrEventArgsTxn<ITxnClrCameraZoom>(e.Txn));
                    }
                    break;
                case ClrCode.GetCameraZoomFactor:
                    if (_getCameraZoomFactor != null)
                    {
                        _getCameraZoomFactor(this, new ClrEventArgsTxn<ITxnClrCameraZoomFactor>(e.Txn));
                    }
                    break;
                case ClrCode.GetCameraAutoFocus:
                    if (_getCameraAutoFocusResult != null)
                    {
                        _getCameraAutoFocusResult(this, new ClrEventArgsTxn<ITxnClrCameraAutoFocus>(e.Txn));
                    }
                    break;
                case ClrCode.GetScannerInfo:
                    if (_getScannerInfo != null)
                    {
                        _getScannerInfo(this, new ClrEventArgsTxn<ITxnClrScannerInfo>(e.Txn));
                    }
                    break;
                case ClrCode.GetFocusStage:
                case ClrCode.SetFocusStage:
                    if (_getFocusStage != null)
                    {
                        _getFocusStage(this, new ClrEventArgsTxn<ITxnClrFocusStage>(e.Txn));
                    }
                    break;
                // Active-focus replies are wrapped as ITxnClrFocusStage, like focus-stage replies,
                // but go to their own event.
                case ClrCode.GetActiveFocus:
                case ClrCode.SetActiveFocus:
                    if (_getActiveFocus != null)
                    {
                        _getActiveFocus(this, new ClrEventArgsTxn<ITxnClrFocusStage>(e.Txn));
                    }
                    break;
                case ClrCode.GetVersion:
                    if (_getVersion != null)
                    {
                        _getVersion(this, new ClrEventArgsTxn<ITxnVersion>(e.Txn));
                    }
                    break;
                case ClrCode.MatchTemperature:
                    if (_matchTempResult != null)
                    {
                        _matchTempResult(this, new ClrEventArgsTxn<ITxnClrSetAmp>(e.Txn));
                    }
                    break;
                case ClrCode.StartSpectralRadiometerPreviewing:
                    if (_startRadiometerPreviewSpecRes != null)
                    {
                        _startRadiometerPreviewSpecRes(this, new ClrEventArgsTxn<ITxnClrGenerateSR>(e.Txn));
                    }
                    break;
                case ClrCode.ClrSpectralRadiometerData:
                    if (_spectralRadiometerDataRes != null)
                    {
                        _spectralRadiometerDataRes(this, new ClrEventArgsTxn<ITxnClrGenerateSR>(e.Txn));
                    }
                    break;
                // Stop and Abort replies share one event and carry plain ClrEventArgs, with no
                // typed radiometer payload.
                case ClrCode.StopSpectralRadiometerPreviewing:
                case ClrCode.AbortSpectralRadiometerPreviewing:
                    if (_stopRadiometerPreviewSpecRes != null)
                    {
                        _stopRadiometerPreviewSpecRes(this, new ClrEventArgs(e.Txn));
                    }
                    break;
                case ClrCode.LoadMotionFile:
                    if (_loadMotionFileSpecRes != null)
                    {
                        _loadMotionFileSpecRes(this, new ClrEventArgsTxn<ITxnClrMotionFile>(e.Txn));
                    }
                    break;
                case ClrCode.GetMotionData:
                    if (_getMotionDataRes != null)
                    {
                        _getMotionDataRes(this, new ClrEventArgsTxn<ITxnClrMotionData>(e.Txn));
                    }
                    break;
                case ClrCode.GetMotionControlVersion:
                    if (_getMotionControlVersionRes != null)
                    {
                        _getMotionControlVersionRes(this, new ClrEventArgsTxn<ITxnClrMotionControlVersion>(e.Txn));
                    }
                    break;
                // A chart can raise two events. The chart event fires unless the preferences
                // suppress charts with this title. The SNR event fires when SNRCalculator
                // recognises the title as an SNR chart. Both checks read the title from the
                // transaction viewed as ITxnClrChart.
                case ClrCode.ClrChart:
                    ITxnClrChart iClrChart = e.Txn as ITxnClrChart;
                    if (_clrchart != null && !Session.Prefs.GetOverrideSuppressChart(iClrChart.Title))
                    {
                        _clrchart(this, new ClrEventArgsTxn<ITxnClrChart>(e.Txn));
                    }
                    if (_clrsnr != null && SNRCalculator.IsChartSNR(iClrChart.Title))
                    {
                        // The SNR args are computed by SNRCalculator from the chart's Y values and
                        // X label with the configured bin count, rather than wrapping the
                        // transaction.
                        _clrsnr(this, SNRCalculator.CalcSNR(iClrChart.Y, iClrChart.XLabel, _sess.Prefs.NumSNRBins));
                    }
                    break;
                case ClrCode.ClrScanData:
                    if (_clrmemoryscan != null)
                    {
                        _clrmemoryscan(this, new ClrEventArgsTxn<ITxnClrScanData>(e.Txn));
                    }
                    break;
                case ClrCode.ClrStareScanData:
                    if (_clrstarescan != null)
                    {
                        _clrstarescan(this, new ClrEventArgsTxn<ITxnClrStareScanData>(e.Txn));
                    }
                    break;
                case ClrCode.Linearize:
                    if (_linearizationResult != null)
                    {
                        _linearizationResult(this, new ClrEventArgsTxn<ITxnClrLinearization>(e.Txn));
                    }
                    break;
                // The args carry a fixed INVALID_TARGET error built here. The incoming transaction
                // is passed along unchanged.
                case ClrCode.InvalidTarget:
                    if (_invalidTarget != null)
                    {
                        ClrEventArgs eaInvalid = new ClrEventArgs(e.Txn);
                        eaInvalid.Error = new TxnErrorInfo(ClrError.INVALID_TARGET, ErrorLookup.ErrorToString(ClrError.INVALID_TARGET));
                        _invalidTarget(sender, eaInvalid);
                    }
                    break;
                // This warning notification and the one for AutoFocusLimitExceeded fire even when
                // no one subscribes to the specific event, so the notification is sent either way.
                case ClrCode.FullBallFlagEnabled:
                    if (_fullBallFlagEnabled != null)
                    {
                        _fullBallFlagEnabled(this, new ClrEventArgs(e.Txn));
                    }
                    FireGeneralNotification(GeneralNotificationLevel.Warning, Properties.Resources.AFWarning);
                    break;
                case ClrCode.AutoFocusLimitExceeded:
                    if (_autoFocusLimitExceeded != null)
                    {
                        _autoFocusLimitExceeded(this, new ClrEventArgs(e.Txn));
                    }
                    FireGeneralNotification(GeneralNotificationLevel.Warning, Properties.Resources.AFLimitsWarning);
                    break;
                // These codes are listed but raise no specific event. Like the default case, they
                // are still reported through _clrtxn below.
                case ClrCode.SetCameraAutoFocus:
                case ClrCode.SetCameraTilt:
                case ClrCode.GetTemperature:
                case ClrCode.AbortCode:
                    break;
                default:
                    break;
            }
            // Every transaction, routed or not, is republished last as a generic ITxn event. Its
            // Success reflects any change made in the cases above.
            if (_clrtxn != null)
            {
                _clrtxn(this, new ClrEventArgsTxn<ITxn>(e.Txn));
            }
        }
        #endregion Private methods

        #region Send commands

        /// <summary>
        /// Passes a null lock. Whether a null lock passes is decided by PreconditionCheck.
        /// </summary>
        public int SetPosition(double rRange, double rAz, double rEl)
        {
            return SetPosition(rRange, rAz, rEl, null);
        }

        /// <summary>
        /// Logs when info logging is on, then runs the precondition guard. It builds a SetPosition
        /// transaction with range, azimuth and elevation, attaches the session's compensation
        /// preferences and returns SendTxn's result. A reply with this code is routed to _getpos.
        /// </summary>
        public int SetPosition(double rRange, double rAz, double rEl, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.SetPosition {0} {1} {2}", rRange, rAz, rEl); }

            // Check for pre-existing problems
            ClrError e = PreconditionCheck(lockLR);
            // This guard is repeated in each sender below. Precondition errors and send results
            // share one int return, so callers tell them apart only by value.
            if (e != ClrError.NONE)
            {
                return (int)e;
            }

            TxnClrPosition txn = new TxnClrPosition(ClrCode.SetPosition);
            txn.Set(rRange, rAz, rEl);
            // Compensation is read from preferences at send time, so a later preference change
            // affects only commands sent after it.
            txn.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(txn);
        }

        public int MoveIncrement(double rDeltaAz, double rDeltaEl)
        {
            return MoveIncrement(rDeltaAz, rDeltaEl, null);
        }

        /// <summary>
        /// Uses the two-argument Set overload with azimuth and elevation deltas, where SetPosition
        /// also passes a range. The command is otherwise built and guarded the same way.
        /// </summary>
        public int MoveIncrement(double rDeltaAz, double rDeltaEl, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.MoveIncrement {0} {1}", rDeltaAz, rDeltaEl); }

            // Check for pre-existing problems
            ClrError e = PreconditionCheck(lockLR);
            if (e != ClrError.NONE)
            {
                return (int)e;
            }

            TxnClrPosition txn = new TxnClrPosition(ClrCode.MoveIncrement);
            txn.Set(rDeltaAz, rDeltaEl);
            txn.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(txn);
        }

        public int MoveTo(double rAz, double rEl)
        {
            return MoveTo(rAz, rEl, null);
        }

        /// <summary>
        /// Logs, then forwards with a speed of 0. The four-argument overload logs again, so a call
        /// through here writes two log lines.
        /// </summary>
        public int MoveTo(double rAz, double rEl, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.MoveTo {0} {1}", rAz, rEl); }
            return MoveTo(rAz, rEl, 0, lockLR);
        }

        public int MoveTo(double rAz, double rEl, double rSpeed)
        {
            return MoveTo(rAz, rEl, rSpeed, null);
        }

        /// <summary>
        /// Assigns Az, El and Speed one by one instead of calling Set, so that the speed is carried
        /// in the transaction along with compensation.
        /// </summary>
        public int MoveTo(double rAz, double rEl, double rSpeed, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.MoveTo {0} {1} {2}", rAz, rEl, rSpeed); }

            // Check for pre-existing problems
            ClrError e = PreconditionCheck(lockLR);
            if (e != ClrError.NONE)
            {
                return (int)e;
            }

            TxnClrPosition txn = new TxnClrPosition(ClrCode.MoveTo);
            txn.Az = rAz;
            txn.El = rEl;
            txn.Speed = rSpeed;
            txn.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(txn);
        }

        public int GetPosition()
        {
            return GetPosition(null);
        }

        /// <summary>
        /// Sends no coordinates, only the compensation settings. The position reply is routed to
        /// _getpos like the motion replies.
        /// </summary>
        public int GetPosition(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.GetPosition"); }

            // Check for pre-existing problems
            ClrError eRetVal = PreconditionCheck(lockLR);
            if (eRetVal != ClrError.NONE)
            {
                return (int)eRetVal;
            }

            // add position compensation errors
            TxnClrPosition txn = new TxnClrPosition(ClrCode.GetPosition);
            txn.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(txn);
        }

        public int SetActiveFocus(LaserType lt)
        {
            return SetActiveFocus(lt, null);
        }

        /// <summary>
        /// Focus-stage commands carry no compensation. Only the laser type is set before sending,
        /// and the reply goes to _getActiveFocus.
        /// </summary>
        public int SetActiveFocus(LaserType lt, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.SetActiveFocus {0}", lt.ToString()); }

            // Check for pre-existing problems
            ClrError e = PreconditionCheck(lockLR);
            if (e != ClrError.NONE)
            {
                return (int)e;
            }
            TxnClrFocusStage txn = new TxnClrFocusStage(ClrCode.SetActiveFocus);
            txn.LaserType = lt;
            return _sess.SendTxn(txn);
        }

        public int GetActiveFocus()
        {
            return GetActiveFocus(null);
        }

        /// <summary>
        /// Builds the same transaction type as GetFocusStage with a different code, so the reply
        /// goes to _getActiveFocus instead of _getFocusStage.
        /// </summary>
        public int GetActiveFocus(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.GetActiveFocus"); }
            // Check for pre-existing problems
            ClrError e = PreconditionCheck(lockLR);
            if (e != ClrError.NONE)
            {
                return (int)e;
            }
            ITxnClrFocusStage txn = new TxnClrFocusStage(ClrCode.GetActiveFocus);
            return _sess.SendTxn(txn);
        }

        public int GetFocusStage()
        {
            return GetFocusStage(null);
        }

        /// <summary>
        /// Sends an empty focus-stage query after the guard. The reply is wrapped as
        /// ITxnClrFocusStage and raised on _getFocusStage.
        /// </summary>
        public int GetFocusStage(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrController.GetFocusStage"); }

            // Check for pre-existing problems
            ClrError e = PreconditionCheck(lockLR);
            if (e != ClrError.NONE)
            {
                return (int)e;
            }
            ITxnClrFocusStage txn = new TxnClrFocusStage(ClrCode.GetFocusStage);
            return _sess.SendTxn(txn);
        }
        #endregion Send commands
    }
}
