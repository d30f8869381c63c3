/*
 * Each command on the controller follows one path: it logs the call, runs PreconditionCheck
 * against an optional lock, builds a single transaction object for the request, fills it from the
 * arguments and from the session preferences, and passes it to _sess.SendTxn. The int that SendTxn
 * returns goes straight back to the caller. Whenever the precondition result is not ClrError.Ok,
 * that error code is cast to int and returned instead, so errors and send results share one return
 * channel. Commands that carry no parameters hand only a ClrCode and the lock to
 * GenericTransaction. Each overload without a lock forwards with a null lock.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.Controller5
{
    /// <summary>
    /// Implements the IClrController interface
    /// </summary>
    internal partial class ClrController : IClrControllerInternal
    {
#region IClrController Method Implementations

        // IClrController.SetFocusStage
        public int SetFocusStage(int focusValue)
        {
            // Forwards with a null lock, so PreconditionCheck alone decides how a call without a
            // lock is treated; every lock-less overload in this class follows this pattern.
            return SetFocusStage(focusValue, null);
        }
        // IClrController.SetFocusStage
        public int SetFocusStage(int focusValue, ILRLock lockLR)
        {
            // The IsInfoEnabled guard keeps the format call and the ToString conversion from
            // running when info logging is off.
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetFocusStage {0}", focusValue.ToString());
            // No transaction is built until this check passes, so a refused call sends nothing and
            // leaves no half-filled object behind.
            ClrError ret = PreconditionCheck(lockLR);
            // The ClrError enum value is returned as a plain int, so callers must tell these codes
            // apart from the values SendTxn returns.
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrFocusStage t = new AlbeNex.LR.Comm5.TxnClrFocusStage(ClrCode.SET_FOCUS_STAGE);
            t.CurrentFocus = focusValue;
            // With UseRange false, CurrentFocus is the only focus value this request sets; any
            // range fields keep whatever the constructor gave them.
            t.UseRange = false;
            return _sess.SendTxn(t);
        }
        // IClrController.AutoFocus
        public int AutoFocus()
        {
            return AutoFocus(null);
        }
        // IClrController.AutoFocus
        public int AutoFocus(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.AutoFocus");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrPosition t = new AlbeNex.LR.Comm5.TxnClrPosition(ClrCode.AUTO_FOCUS);
            // Compensation is read from the session preferences at the moment of the call, so a
            // change to Prefs affects only commands issued afterwards.
            t.Compensation = _sess.Prefs.Compensations;
            // The autofocus quality threshold also comes from the session preferences rather than
            // from an argument, so the caller cannot override it for a single call.
            t.QualityThresholdOnAutofocus = _sess.Prefs.QualityThresholdOnAutofocus;
            // Auxiliary data is always requested for autofocus; no overload turns it off.
            t.EnableAuxData = true;
            return _sess.SendTxn(t);
        }
        // IClrController.SetFocusLimits
        public int SetFocusLimits(double rMinLimit, double rMaxLimit)
        {
            return SetFocusLimits(rMinLimit, rMaxLimit, null);
        }
        // IClrController.SetFocusLimits
        public int SetFocusLimits(double rMinLimit, double rMaxLimit, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetFocusLimits {0} {1}", rMinLimit, rMaxLimit);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrFocusLimits t = new AlbeNex.LR.Comm5.TxnClrFocusLimits(ClrCode.SET_FOCUS_LIMITS);
            // Both limits go into the transaction exactly as given, with no check here that the
            // minimum is below the maximum.
            t.MinLimit = rMinLimit;
            t.MaxLimit = rMaxLimit;
            return _sess.SendTxn(t);
        }
        // IClrController.GetFocusLimits
        public int GetFocusLimits()
        {
            return GetFocusLimits(null);
        }
        // IClrController.GetFocusLimits
        public int GetFocusLimits(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetFocusLimits");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // The same transaction class serves both get and set, and the ClrCode picks the
            // direction; here MinLimit and MaxLimit are left unset because only the read code is
            // sent.
            ITxnClrFocusLimits t = new AlbeNex.LR.Comm5.TxnClrFocusLimits(ClrCode.GET_FOCUS_LIMITS);
            return _sess.SendTxn(t);
        }
        // IClrController.GetCameraFocus
        public int GetCameraFocus()
        {
            return GetCameraFocus(null);
        }
        // IClrController.GetCameraFocus
        public int GetCameraFocus(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetCameraFocus");
            // GenericTransaction receives only the code and the lock, so this request carries no
            // fields of its own beyond the command code.
            return GenericTransaction(ClrCode.GET_CAMERA_FOCUS, lockLR);
        }

        // IClrController.SetCameraFocus
        public int SetCameraFocus(double rCameraFocus)
        {
            return SetCameraFocus(rCameraFocus, null);
        }
        // IClrController.SetCameraFocus
        public int SetCameraFocus(double rCameraFocus, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetCameraFocus {0}", rCameraFocus);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // Unlike the focus-stage and focus-limit transactions, this one is built without a
            // ClrCode argument, so its command code comes from the type itself.
            AlbeNex.LR.Comm5.TxnClrCameraFocus t = new AlbeNex.LR.Comm5.TxnClrCameraFocus();
            t.CameraFocus = rCameraFocus;
            return _sess.SendTxn(t);
        }
        // IClrController.GetCameraZoom
        public int GetCameraZoom()
        {
            return GetCameraZoom(null);
        }
        // IClrController.GetCameraZoom
        public int GetCameraZoom(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetCameraZoom");
            return GenericTransaction(ClrCode.GET_CAMERA_ZOOM, lockLR);
        }
        // IClrController.SetCameraZoom
        public int SetCameraZoom(double rCameraZoom)
        {
            return SetCameraZoom(rCameraZoom, null);
        }
        // IClrController.SetCameraZoom
        public int SetCameraZoom(double rCameraZoom, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetCameraZoom {0}", rCameraZoom);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrCameraZoom t = new AlbeNex.LR.Comm5.TxnClrCameraZoom();
            // The zoom value is passed through unchanged; the separate zoom-factor command below
            // uses a different transaction type, so the two are not interchangeable.
            t.CameraZoom = rCameraZoom;
            return _sess.SendTxn(t);
        }
        // IClrController.SetCameraZoomFactor
        public int SetCameraZoomFactor(double rCameraFactor)
        {
            return SetCameraZoomFactor(rCameraFactor, null);
        }
        // IClrController.SetCameraZoomFactor
        public int SetCameraZoomFactor(double rCameraFactor, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetCameraZoomFactor {0}", rCameraFactor);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrCameraZoomFactor t = new AlbeNex.LR.Comm5.TxnClrCameraZoomFactor();
            t.CameraZoomFactor = rCameraFactor;
            return _sess.SendTxn(t);
        }
        // IClrController.SetCameraAutoFocusEnable
        public int SetCameraAutoFocusEnable(bool bEnable)
        {
            return SetCameraAutoFocusEnable(bEnable, null);
        }
        // IClrController.SetCameraAutoFocusEnable
        public int SetCameraAutoFocusEnable(bool bEnable, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetCameraAutoFocusEnable {0}", bEnable.ToString());
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrCameraAutoFocus t = new AlbeNex.LR.Comm5.TxnClrCameraAutoFocus();
            // Enable and disable are one command; the boolean alone selects the direction.
            t.AutoFocusEnabled = bEnable;
            return _sess.SendTxn(t);
        }
        // IClrController.GetConfig
        public int GetConfig(ConfigType ct, bool bUseCache)
        {
            return GetConfig(ct, bUseCache, null);
        }
        // IClrController.GetConfig
        public int GetConfig(ConfigType ct, bool bUseCache, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetConfig {0} {1}", ct.ToString(), bUseCache.ToString());
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            var t = new AlbeNex.LR.Comm5.TxnClrConfiguration(ct);
            // File is the inverse of bUseCache: GetConfig(ct, true) sends File = false, and
            // GetConfig(ct, false) sends File = true.
            t.File = !bUseCache;
            return _sess.SendTxn(t);
        }
        // IClrController.SetConfig
        public int SetConfig(ICfgGeneric cfg)
        {
            return SetConfig(cfg, null);
        }
        // IClrController.SetConfig
        public int SetConfig(ICfgGeneric cfg, ILRLock lockLR)
        {
            // The overloads without useCache pass false, so SetConfig(cfg) ends up sending File =
            // true.
            return SetConfig(cfg, false, lockLR);
        }
        // IClrController.SetConfig
        public int SetConfig(ICfgGeneric cfg, bool useCache)
        {
            return SetConfig(cfg, useCache, null);
        }
        // IClrController.SetConfig
        public int SetConfig(ICfgGeneric cfg, bool useCache, ILRLock lockLR)
        {
            // The null check runs before logging and before PreconditionCheck, so a null cfg
            // returns InvalidParams without a log line and without touching the lock.
            if (cfg == null) return (int)ClrError.InvalidParams;
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetConfig {0}", useCache.ToString());
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrConfiguration t = new AlbeNex.LR.Comm5.TxnClrConfiguration(cfg);
            // Same inversion as GetConfig: useCache true gives File = false.
            t.File = !useCache;
            return _sess.SendTxn(t);
        }
        // IClrController.GetConfigIds
        public int GetConfigIds()
        {
            return GetConfigIds(null);
        }
        // IClrController.GetConfigIds
        public int GetConfigIds(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetConfigIds");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // No arguments are set; the transaction type alone defines the request.
            ITxnConfigIds t = new AlbeNex.LR.Comm5.TxnConfigIds();
            return _sess.SendTxn(t);
        }
        // IClrController.StartGroup
        public int StartGroup()
        {
            return StartGroup(null);
        }
        // IClrController.StartGroup
        public int StartGroup(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.StartGroup");
            // StartGroup takes the generic path, while EndGroup below builds its transaction
            // explicitly; both send only a command code.
            return GenericTransaction(ClrCode.START_GROUP, lockLR);
        }
        // IClrController.EndGroup
        public int EndGroup()
        {
            return EndGroup(null);
        }
        // IClrController.EndGroup
        public int EndGroup(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.EndGroup");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // TxnUnknown is built with just the END_GROUP code and no payload fields.
            ITxnUnknown t = new AlbeNex.LR.Comm5.TxnUnknown(ClrCode.END_GROUP);
            return _sess.SendTxn(t);
        }
        // IClrController.GetRedLaserIntensity
        public int GetRedLaserIntensity()
        {
            return GetRedLaserIntensity(null);
        }
        // IClrController.GetRedLaserIntensity
        public int GetRedLaserIntensity(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetRedLaserIntensity");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // Get and set share TxnLaserIntensity and differ only in ClrCode; Intensity is filled
            // only on the set path.
            ITxnLaserIntensity t = new AlbeNex.LR.Comm5.TxnLaserIntensity(ClrCode.GET_RED_LASER);
            return _sess.SendTxn(t);
        }
        // IClrController.SetRedLaserIntensity
        public int SetRedLaserIntensity(int nVal)
        {
            return SetRedLaserIntensity(nVal, null);
        }
        // IClrController.SetRedLaserIntensity
        public int SetRedLaserIntensity(int nVal, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetRedLaserIntensity {0}", nVal);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnLaserIntensity t = new AlbeNex.LR.Comm5.TxnLaserIntensity(ClrCode.SET_RED_LASER);
            // The intensity is sent as given, with no range check in this method.
            t.Intensity = nVal;
            return _sess.SendTxn(t);
        }
        // IClrController.GetVersion
        public int GetVersion()
        {
            return GetVersion(null);
        }
        // IClrController.GetVersion
        public int GetVersion(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetVersion");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // The version request has no parameters; TxnVersion is sent as constructed.
            ITxnVersion t = new AlbeNex.LR.Comm5.TxnVersion();
            return _sess.SendTxn(t);
        }
        // IClrController.HomeScanner
        public int HomeScanner()
        {
            return HomeScanner(null);
        }
        // IClrController.HomeScanner
        public int HomeScanner(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.HomeScanner");
            return GenericTransaction(ClrCode.HOME_SCANNER, lockLR);
        }
        // IClrController.ShutdownScanner
        public int ShutdownScanner()
        {
            return ShutdownScanner(null);
        }
        // IClrController.ShutdownScanner
        public int ShutdownScanner(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.ShutdownScanner");
            // Shutdown goes through the same generic path as the read-only queries, so it gets the
            // same precondition handling and no extra confirmation here.
            return GenericTransaction(ClrCode.SCANNER_SHUTDOWN, lockLR);
        }
        // IClrController.GetScannerInfo
        public int GetScannerInfo()
        {
            return GetScannerInfo(null);
        }
        // IClrController.GetScannerInfo
        public int GetScannerInfo(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetScannerInfo");
            return GenericTransaction(ClrCode.GET_SCANNER_INFO, lockLR);
        }
        // IClrController.EnableRedLaserFocus
        public int EnableRedLaserFocus(bool bEnable)
        {
            return EnableRedLaserFocus(bEnable, null);
        }
        // IClrController.EnableRedLaserFocus
        public int EnableRedLaserFocus(bool bEnable, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.EnableRedLaserFocus {0}", bEnable.ToString());
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // The transaction is built without a code, so the type decides the command and Enable
            // carries the on or off choice.
            AlbeNex.LR.Comm5.TxnClrEnableRedLaserFocus t = new AlbeNex.LR.Comm5.TxnClrEnableRedLaserFocus();
            t.Enable = bEnable;
            return _sess.SendTxn(t);
        }
        // IClrController.GetSigProc
        public int GetSigProc()
        {
            return GetSigProc(null);
        }
        // IClrController.GetSigProc
        public int GetSigProc(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetSigProc");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            ITxnClrSigProc t = new AlbeNex.LR.Comm5.TxnClrSigProc();
            // t was just created as the concrete Comm5 type, so this cast cannot yield null; it is
            // needed only because Set is not reachable through the interface.
            AlbeNex.LR.Comm5.TxnClrSigProc t5 = t as AlbeNex.LR.Comm5.TxnClrSigProc;
            // Set = false marks the shared signal-processing transaction as a read, so the object
            // that comes back can later be passed to SetSigProc.
            t5.Set = false;
            return _sess.SendTxn(t);
        }
        // IClrController.SetSigProc
        public int SetSigProc(ITxnClrSigProc sig)
        {
            return SetSigProc(sig, null);
        }
        // IClrController.SetSigProc
        public int SetSigProc(ITxnClrSigProc sig, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetSigProc");
            // The precondition check runs before the type check, so a refused precondition is
            // reported even when sig is null or of another type.
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // Only the concrete Comm5 TxnClrSigProc is accepted; a null sig or any other
            // implementation of ITxnClrSigProc gives a null result here.
            AlbeNex.LR.Comm5.TxnClrSigProc t5 = sig as AlbeNex.LR.Comm5.TxnClrSigProc;
            if (t5 == null) return (int)ClrError.InvalidParams;
            // The caller's own object is changed: after this call sig.Set stays true, and the same
            // instance is what gets sent.
            t5.Set = true;
            return _sess.SendTxn(sig);
        }
        // IClrController.Linearize
        public int Linearize()
        {
            return Linearize(null);
        }
        // IClrController.Linearize
        public int Linearize(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.Linearize");
            // Linearize carries no parameters, so only the code and lock are passed on.
            return GenericTransaction(ClrCode.LINEARIZE, lockLR);
        }
        // IClrController.GenerateStepResponse
        public int GenerateStepResponse()
        {
            return GenerateStepResponse(null);
        }
        // IClrController.GenerateStepResponse
        public int GenerateStepResponse(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GenerateStepResponse");
            return GenericTransaction(ClrCode.GEN_STEP_RESP, lockLR);
        }
        // IClrController.GetSelfTestConstants
        public int GetSelfTestConstants()
        {
            return GetSelfTestConstants(null);
        }
        // IClrController.GetSelfTestConstants
        public int GetSelfTestConstants(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetSelfTestConstants");
            return GenericTransaction(ClrCode.SELF_TEST_CONSTS, lockLR);
        }
        // IClrController.SetAmplifier
        public int SetAmplifier(AxisType amplifier, bool powerON)
        {
            return SetAmplifier(amplifier, powerON, null);
        }
        // IClrController.SetAmplifier
        public int SetAmplifier(AxisType amplifier, bool powerON, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.SetAmplifier {0} {1}", amplifier.ToString(), powerON.ToString());
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrSetAmp t = new AlbeNex.LR.Comm5.TxnClrSetAmp();
            // The axis picks which amplifier is affected, and MotorEnabled carries the power
            // state; one transaction switches one axis.
            t.Axis = amplifier;
            t.MotorEnabled = powerON;
            return _sess.SendTxn(t);
        }
        // IClrController.GetEnvironment
        public int GetEnvironment()
        {
            return GetEnvironment(null);
        }
        // IClrController.GetEnvironment
        public int GetEnvironment(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetEnvironment");
            // Environment and external-probe queries both take the parameter-free generic path.
            return GenericTransaction(ClrCode.GET_ENVIRONMENT, lockLR);
        }
        // IClrController.GetExtProbes
        public int GetExtProbes()
        {
            return GetExtProbes(null);
        }
        // IClrController.GetExtProbes
        public int GetExtProbes(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.GetExtProbes");
            return GenericTransaction(ClrCode.GET_EXT_PROBES, lockLR);
        }
        // IClrController.MeasureToolingBall
        public int MeasureToolingBall(double rRadius)
        {
            return MeasureToolingBall(rRadius, null);
        }
        // IClrController.MeasureToolingBall
        public int MeasureToolingBall(double rRadius, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.MeasureToolingBall {0}", rRadius);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // The plain ball measurement and the find-focus variant below differ only in
            // TargetType (BALL versus BALL_FIND_FOCUS); radius and compensation are filled the
            // same way in both.
            AlbeNex.LR.Comm5.TxnClrMeasure t = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MEASURE, TargetType.BALL);
            // The radius is passed through as a double, with no unit conversion or range check in
            // this method.
            t.Radius = rRadius;
            t.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(t);
        }
        // IClrController.MeasureToolingBallFindFocus
        public int MeasureToolingBallFindFocus(double rRadius)
        {
            return MeasureToolingBallFindFocus(rRadius, null);
        }
        // IClrController.MeasureToolingBallFindFocus
        public int MeasureToolingBallFindFocus(double rRadius, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.MeasureToolingBallFindFocus {0}", rRadius);
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrMeasure t = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MEASURE, TargetType.BALL_FIND_FOCUS);
            t.Radius = rRadius;
            t.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(t);
        }
        // IClrController.MeasureTrihedral
        public int MeasureTrihedral()
        {
            return MeasureTrihedral(null);
        }
        // IClrController.MeasureTrihedral
        public int MeasureTrihedral(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.MeasureTrihedral");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrMeasure t = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MEASURE);
            // Init runs before TargetType and Compensation are assigned, so these two assignments
            // are the values that stay in the transaction whatever Init sets.
            t.Init();
            t.TargetType = TargetType.FIND_TRIHEDRAL;
            t.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(t);
        }
        // IClrController.MeasureSpiralScan
        public int MeasureSpiralScan(double rLineSpacing, double rPointSpacing,
            double rRadialOffset, double rStartAngle, double rTerminationRadius,
            int nStacking, bool bDoppler)
        {
            return MeasureSpiralScan(rLineSpacing, rPointSpacing,
                rRadialOffset, rStartAngle, rTerminationRadius, nStacking, bDoppler, null);
        }
        // IClrController.MeasureSpiralScan
        public int MeasureSpiralScan(double rLineSpacing, double rPointSpacing,
            double rRadialOffset, double rStartAngle, double rTerminationRadius,
            int nStacking, bool bDoppler, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.MeasureSpiralScan {0} {1} {2} {3} {4} {5} {6}",
                rLineSpacing, rPointSpacing, rRadialOffset, rStartAngle, rTerminationRadius, nStacking, bDoppler.ToString());
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrMeasureSpiral t = new AlbeNex.LR.Comm5.TxnClrMeasureSpiral(ClrCode.MEASURE, TargetType.SPIRAL);
            // The double arguments are narrowed to float, so precision is lost; for example, 0.1
            // is stored as about 0.100000001.
            t.LineSpacing = (float)rLineSpacing;
            t.PointSpacing = (float)rPointSpacing;
            t.RadialOffset = (float)rRadialOffset;
            t.StartAngle = (float)rStartAngle;
            t.TermRadius = (float)rTerminationRadius;
            // IsScan is always true for this command, which sets it apart from single-target
            // measurements sent under the same MEASURE code.
            t.IsScan = true;
            t.Compensation = _sess.Prefs.Compensations;
            // Stacking is copied as an int without narrowing or checking; only the geometric
            // values are converted to float.
            t.Stacking = nStacking;
            // The boolean maps to a number: bDoppler true sends TgtType 1, and false sends 0.
            t.TgtType = bDoppler ? 1 : 0;
            return _sess.SendTxn(t);
        }
        // IClrController.ScanLine
        public int ScanLine(ITxnClrScan scanInfo)
        {
            return ScanLine(scanInfo, null);
        }
        // IClrController.ScanLine
        public int ScanLine(ITxnClrScan scanInfo, ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.ScanLine");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            // As with SetSigProc, only the concrete Comm5 TxnClrScan is accepted; a null or other
            // implementation returns InvalidParams after the precondition check has passed.
            AlbeNex.LR.Comm5.TxnClrScan t5 = scanInfo as AlbeNex.LR.Comm5.TxnClrScan;
            if (t5 == null) return (int)ClrError.InvalidParams;
            // The scanner type is applied from the session before the code is chosen, so the
            // transaction matches the connected scanner.
            t5.SetScannerType(Session.ScannerType, true);
            // The command code is derived from the scan model: a ScanType of POINT or N_POINT
            // sends SCAN_POINT, and any other model, for example a line scan, sends SCAN_LINE,
            // whatever ClrCode the caller had set.
            t5.ClrCode = (t5.ScanType == ScanDataModel.POINT ||
                t5.ScanType == ScanDataModel.N_POINT) ? ClrCode.SCAN_POINT : ClrCode.SCAN_LINE;
            // Compensation from the preferences replaces whatever the caller placed in the scan
            // object.
            t5.Compensation = _sess.Prefs.Compensations;
            // scanInfo and t5 are the same instance, so the scanner type, code and compensation
            // set above stay on the caller's object after the call.
            return _sess.SendTxn(scanInfo);
        }
        // IClrController.MeasureMirror
        public int MeasureMirror()
        {
            return MeasureMirror(null);
        }
        // IClrController.MeasureMirror
        public int MeasureMirror(ILRLock lockLR)
        {
            if (callLog.IsInfoEnabled) callLog.InfoFormat("ClrController.MeasureMirror");
            ClrError ret = PreconditionCheck(lockLR);
            if (ret != ClrError.Ok) return (int)ret;
            AlbeNex.LR.Comm5.TxnClrMeasure t = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MEASURE);
            // This follows the same pattern as MeasureTrihedral: Init first, then TargetType
            // MIRROR and compensation, so Init cannot overwrite those two values.
            t.Init();
            t.TargetType = TargetType.MIRROR;
            t.Compensation = _sess.Prefs.Compensations;
            return _sess.SendTxn(t);
        }
        // IClrController.MeasureReferenceArm
        public int MeasureReferenceArm()
        {
            // Forwards with a null lock to the overload that takes an ILRLock, like every other
            // lock-less command here.
            return MeasureReferenceArm(null);
        }

#endregion

	}
}
