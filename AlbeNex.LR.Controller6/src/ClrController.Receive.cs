using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller6
{
    internal partial class ClrController
    {
        private static bool Is(ClrCode code, params ClrCode[] codes)
        {
            return Array.IndexOf(codes, code) >= 0;
        }

        /// <summary>
        /// Event arguments that always carry an error object, so listeners can read its code whether or
        /// not the reply failed.
        /// </summary>
        private static T Args<T>(T args) where T : ClrEventArgs
        {
            if (args.Error == null)
            {
                args.Error = new TxnErrorInfo(ClrError.AOK, string.Empty);
            }
            return args;
        }

        private void Raise<T>(EventHandler<ClrEventArgsTxn<T>> handler, ITxn txn) where T : class, ITxn
        {
            handler?.Invoke(this, Args(new ClrEventArgsTxn<T>(txn)));
        }

        private void Raise(EventHandler<ClrEventArgs> handler, ITxn txn)
        {
            handler?.Invoke(this, Args(new ClrEventArgs(txn)));
        }

        /// <summary>
        /// Before firmware 8 the LR sends its environment and its external probes apart; listeners get them
        /// joined in the generic form, under the reply's id and code.
        /// </summary>
        private ITxn AsGenericEnvironment(ITxnClrEnvironment env)
        {
            if (env is ITxnClrEnvironmentGeneric || !env.Success)
                return env;
            return new TxnClrEnvironmentGeneric(env, Session.MostRecentExtProbes, null) { Id = env.Id, ClrCode = env.ClrCode, Success = true };
        }

        /// <summary>
        /// Routes every transaction the instrument sends to the event of its kind, chosen by its code
        /// and, for measurements, by its target type. The untyped OnClrTransaction comes last.
        /// </summary>
        private void OnReceivedTransaction(object sender, TxnEventArgs e)
        {
            lock (ReplyGate) { }
            ITxn txn = e.Txn;
            ClrCode code = txn.ClrCode;

            if (txn is ITxnClrMeasure && Is(code, ClrCode.MEASURE, ClrCode.ClrMeasure, ClrCode.MEASURE_ADV))
            {
                RouteMeasurement((ITxnClrMeasure)txn);
            }
            else if (txn is ITxnClrPosition)
            {
                Raise(OnPosition, txn);
            }
            else if (txn is ITxnClrFocusStage)
            {
                if (Is(code, ClrCode.GET_FOCUS, ClrCode.SET_FOCUS))
                    Raise(OnActiveFocus, txn);
                else
                    Raise(OnFocusStage, txn);
            }
            else if (txn is ITxnClrFocusLimits) Raise(OnFocusLimits, txn);
            else if (txn is ITxnClrCameraFocus) Raise(OnCameraFocus, txn);
            else if (txn is ITxnClrCameraZoomFactor) Raise(OnCameraZoomFactor, txn);
            else if (txn is ITxnClrCameraZoom) Raise(OnCameraZoom, txn);
            else if (txn is ITxnClrCameraAutoFocus) Raise(OnCameraAutoFocusEnable, txn);
            else if (txn is ITxnClrEnableRedLaserFocus) Raise(OnEnableRedLaserFocus, txn);
            else if (txn is ITxnLaserIntensity) Raise(OnRedLaserIntensity, txn);
            else if (txn is ITxnVersion) Raise(OnVersion, txn);
            else if (txn is ITxnClrScannerInfo) Raise(OnScannerInfo, txn);
            else if (txn is ITxnClrEnvironment)
            {
                if (code == ClrCode.CLR_COMPLETE_SET_OVERRIDE_HYGRO)
                    Raise(OnSetHygroClipOverride, txn);
                else
                    Raise(OnEnvironment, AsGenericEnvironment((ITxnClrEnvironment)txn));
            }
            else if (txn is ITxnClrExtProbes) Raise(OnExtProbes, txn);
            else if (txn is ITxnClrConfiguration) Raise(OnConfiguration, txn);
            else if (txn is ITxnConfigIds) Raise(OnConfigIds, txn);
            else if (txn is ITxnClrSigProc) Raise(OnSigProc, txn);
            else if (txn is ITxnClrSetAmp) Raise(OnSetAmplifier, txn);
            else if (txn is ITxnClrHomeAxis) Raise(OnHomedAxis, txn);
            else if (txn is ITxnClrHome)
            {
                Raise(OnHome, txn);
                Raise(OnHomed, txn);
            }
            else if (txn is ITxnClrReadHeadSeparation) Raise(OnReadHeadSeparation, txn);
            else if (txn is ITxnClrLinearization)
            {
                if (code == ClrCode.ClrLinearizeTargetDetector)
                    Raise(OnLinearizationUpdate, txn);
                else
                    Raise(OnLinearization, txn);
            }
            else if (txn is ITxnClrGenerateSR)
            {
                if (code == ClrCode.ClrGenerateSystemSnapshot)
                    Raise(OnGenerateSRUpdate, txn);
                else
                    Raise(OnGenerateSR, txn);
            }
            else if (txn is ITxnClrChart)
            {
                ITxnClrChart chart = (ITxnClrChart)txn;
                if (!_sess.Prefs.GetOverrideSuppressChart(chart.Title))
                    Raise(OnUpdateChart, txn);
                if (OnSNRUpdate != null && SNRCalculator.IsChartSNR(chart.Title))
                    OnSNRUpdate(this, SNRCalculator.CalcSNR(chart.Y, chart.XLabel, _sess.Prefs.NumSNRBins));
            }
            else if (txn is ITxnClrStareScanData) Raise(OnStareScanData, txn);
            else if (txn is ITxnClrScanData) Raise(OnScanData, txn);
            else if (txn is ITxnClrDopplerAccelerationStreamData) Raise(OnDopplerAccelerationStreamData, txn);
            else if (txn is ITxnClrMotionControlVersion) Raise(OnMotionControlVersion, txn);
            else if (txn is ITxnClrMotionData) Raise(OnMotionData, txn);
            else if (txn is ITxnClrMotionFile) Raise(OnMotionFile, txn);
            else if (txn is ITxnClrFanStatus) Raise(OnClrFanStatus, txn);
            else if (txn is ITxnHardwareState) Raise(OnHardwareState, txn);
            else if (txn is ITxnClrPositionStream) Raise(OnUpdatePositionStream, txn);
            else if (txn is ITxnClrJson)
            {
                if (code == ClrCode.ClrCameraJson) Raise(OnClrCameraJson, txn);
                else if (code == ClrCode.ClrGenericJson) Raise(OnMCMDBCommand, txn);
                else if (Is(code, ClrCode.ClrJsonEx, ClrCode.ClrGenericJsonEx)) Raise(OnClrUpdateJson, txn);
                else Raise(OnClrJson, txn);
            }
            else if (Is(code, ClrCode.STOP, ClrCode.STOP_COMP)) Raise(OnStop, txn);
            else if (Is(code, ClrCode.SCAN_METROLOGY, ClrCode.SCAN_PSEUDO_VISION)) Raise(OnScanDone, txn);
            else if (code == ClrCode.START_GROUP) Raise(OnGroupStart, txn);
            else if (code == ClrCode.END_GROUP) Raise(OnGroupDone, txn);
            else if (code == ClrCode.SHUTDOWN) Raise(OnShutdownComplete, txn);
            else if (code == ClrCode.CLR_COMPLETE_START_POS_STREAM) Raise(OnStartPositionStream, txn);
            else if (code == ClrCode.CLR_COMPLETE_STOP_POS_STREAM) Raise(OnStopPositionStream, txn);
            else if (code == ClrCode.CLR_COMPLETE_EXECUTE_SCRIPT) Raise(OnExecuteEmbeddedScript, txn);

            Raise(OnClrTransaction, txn);
        }

        /// <summary>
        /// A measurement reply goes to the event of its target type; the box measurements go where the
        /// last box command asked for them.
        /// </summary>
        private void RouteMeasurement(ITxnClrMeasure m)
        {
            bool surface;
            lock (_surfaceTxnIds)
            {
                surface = _surfaceTxnIds.Remove(m.Id);
            }
            if (surface)
            {
                Raise(OnMeasuredSurface, m);
                return;
            }
            switch (m.TargetType)
            {
                case TargetType.TOOLING_BALL:
                case TargetType.BALL_FIND_FOCUS:
                    Raise(OnMeasuredToolingBall, m); break;
                case TargetType.ToolingBallDefocus:
                    Raise(OnMeasuredToolingBallDefocus, m); break;
                case TargetType.TRIHEDRAL:
                    Raise(OnMeasuredTrihedral, m); break;
                case TargetType.MIRROR:
                    Raise(OnMeasuredMirror, m); break;
                case TargetType.ReferenceArm:
                    Raise(OnMeasuredReferenceArm, m); break;
                case TargetType.Stare:
                    Raise(OnMeasuredStare, m); break;
                case TargetType.EDGE:
                    Raise(OnMeasuredEdge, m); break;
                case TargetType.EdgeSearch:
                    Raise(OnMeasuredEdgeSearch, m); break;
                case TargetType.RETROREFLECTR:
                    Raise(OnMeasuredRetroreflector, m); break;
                case TargetType.SPHEREFIT:
                    Raise(OnMeasuredSphereFit, m); break;
                case TargetType.SCAN_PATH:
                    Raise(OnMeasuredScanPath, m); break;
                case TargetType.PVI:
                case TargetType.SV_INTERSECTION:
                case TargetType.ENHANCED_SURFACE_DATA:
                    switch (_pviRouting)
                    {
                        case PVIRouting.PVI: Raise(OnMeasuredPVI, m); break;
                        case PVIRouting.SVI: Raise(OnMeasuredSVIntersection, m); break;
                        default: Raise(OnMeasuredSurface, m); break;
                    }
                    break;
                default:
                    if (m is ITxnClrMeasureDopplerAcceleration)
                        Raise(OnMeasuredDopperAcceleration, m);
                    else
                        Raise(OnMeasuredSurface, m);
                    break;
            }
        }
    }
}
