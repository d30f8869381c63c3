using System;
using System.Linq;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.ConfigChecker;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6
{
    /// <summary>
    /// The commands: each builds its generation-6 transaction and sends it through the session. The
    /// overloads without a lock pass null, as generation 5 does.
    /// </summary>
    internal partial class ClrController
    {
        public int SetPosition(double rRange, double rAz, double rEl)
        {
            return SetPosition(rRange, rAz, rEl, null);
        }

        public int SetPosition(double rRange, double rAz, double rEl, ILRLock lockLR)
        {
            var txn = new TxnClrPosition(ClrCode.MOVE);
            txn.Set(rRange, rAz, rEl);
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MoveIncrement(double rDeltaAz, double rDeltaEl)
        {
            return MoveIncrement(rDeltaAz, rDeltaEl, null);
        }

        public int MoveIncrement(double rDeltaAz, double rDeltaEl, ILRLock lockLR)
        {
            var txn = new TxnClrPosition(ClrCode.MOVE_INCREMENTAL);
            txn.Set(rDeltaAz, rDeltaEl);
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MoveTo(double rAz, double rEl)
        {
            return MoveTo(rAz, rEl, null);
        }

        public int MoveTo(double rAz, double rEl, ILRLock lockLR)
        {
            return MoveTo(rAz, rEl, 0, lockLR);
        }

        public int MoveTo(double rAz, double rEl, double rSpeed)
        {
            return MoveTo(rAz, rEl, rSpeed, null);
        }

        public int MoveTo(double rAz, double rEl, double rSpeed, ILRLock lockLR)
        {
            var txn = new TxnClrPosition(ClrCode.POINT);
            txn.Az = rAz;
            txn.El = rEl;
            txn.Speed = rSpeed;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int GetPosition()
        {
            return GetPosition(null);
        }

        public int GetPosition(ILRLock lockLR)
        {
            var txn = new TxnClrPosition(ClrCode.GET_POSITION);

            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int SetActiveFocus(LaserType lt)
        {
            return SetActiveFocus(lt, null);
        }

        public int SetActiveFocus(LaserType lt, ILRLock lockLR)
        {
            var txn = new TxnClrFocusStage(ClrCode.SET_FOCUS);
            txn.LaserType = lt;
            return Send(txn, lockLR);
        }

        public int GetActiveFocus()
        {
            return GetActiveFocus(null);
        }

        public int GetActiveFocus(ILRLock lockLR)
        {
            var txn = new TxnClrFocusStage(ClrCode.GET_FOCUS);

            return Send(txn, lockLR);
        }

        public int GetFocusStage()
        {
            return GetFocusStage(null);
        }

        public int GetFocusStage(ILRLock lockLR)
        {
            var txn = new TxnClrFocusStage(ClrCode.GET_FOCUS_MAXRANGE);

            return Send(txn, lockLR);
        }

        public int SetFocusStage(int focusValue)
        {
            return SetFocusStage(focusValue, null);
        }

        public int SetFocusStage(int focusValue, ILRLock lockLR)
        {
            var txn = new TxnClrFocusStage(ClrCode.MOV_FOCUS);
            txn.CurrentFocus = focusValue;
            txn.MoveFocusStage = true;
            return Send(txn, lockLR);
        }

        public int AutoFocus()
        {
            return AutoFocus(null);
        }

        public int AutoFocus(ILRLock lockLR)
        {
            var txn = new TxnClrPosition(ClrCode.AUTOFOCUS);

            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int SetFocusLimits(double rMinLimit, double rMaxLimit)
        {
            return SetFocusLimits(rMinLimit, rMaxLimit, null);
        }

        public int SetFocusLimits(double rMinLimit, double rMaxLimit, ILRLock lockLR)
        {
            var txn = new TxnClrFocusLimits(ClrCode.GET_FOCUS_LIMITS);
            txn.MinLimit = rMinLimit;
            txn.MaxLimit = rMaxLimit;
            return Send(txn, lockLR);
        }

        public int GetFocusLimits()
        {
            return GetFocusLimits(null);
        }

        public int GetFocusLimits(ILRLock lockLR)
        {
            return Send(new TxnClrFocusLimits(ClrCode.GET_FOCUS_RANGE), lockLR);
        }

        public int GetCameraFocus()
        {
            return GetCameraFocus(null);
        }

        public int GetCameraFocus(ILRLock lockLR)
        {
            var txn = new TxnClrCameraFocus();
            txn.ClrCode = ClrCode.GET_CAMERA_FOCUS;
            return Send(txn, lockLR);
        }

        public int SetCameraFocus(double rCameraFocus)
        {
            return SetCameraFocus(rCameraFocus, null);
        }

        public int SetCameraFocus(double rCameraFocus, ILRLock lockLR)
        {
            var txn = new TxnClrCameraFocus();
            txn.ClrCode = ClrCode.SET_CAMERA_FOCUS;
            txn.CameraFocus = rCameraFocus;
            return Send(txn, lockLR);
        }

        public int GetCameraZoom()
        {
            return GetCameraZoom(null);
        }

        public int GetCameraZoom(ILRLock lockLR)
        {
            var txn = new TxnClrCameraZoom();
            txn.ClrCode = ClrCode.GET_CAMERA_ZOOM;
            return Send(txn, lockLR);
        }

        public int SetCameraZoom(double rCameraZoom)
        {
            return SetCameraZoom(rCameraZoom, null);
        }

        public int SetCameraZoom(double rCameraZoom, ILRLock lockLR)
        {
            var txn = new TxnClrCameraZoom();
            txn.ClrCode = ClrCode.SET_CAMERA_ZOOM;
            txn.CameraZoom = rCameraZoom;
            return Send(txn, lockLR);
        }

        public int SetCameraZoomFactor(double rCameraFactor)
        {
            return SetCameraZoomFactor(rCameraFactor, null);
        }

        public int SetCameraZoomFactor(double rCameraFactor, ILRLock lockLR)
        {
            return Send(new TxnClrCameraZoomFactor(rCameraFactor), lockLR);
        }

        public int SetCameraAutoFocusEnable(bool bEnable)
        {
            return SetCameraAutoFocusEnable(bEnable, null);
        }

        public int SetCameraAutoFocusEnable(bool bEnable, ILRLock lockLR)
        {
            return Send(new TxnClrCameraAutoFocus(bEnable), lockLR);
        }

        public int StartGroup()
        {
            return StartGroup(null);
        }

        public int StartGroup(ILRLock lockLR)
        {
            return SendCode(ClrCode.START_GROUP, lockLR);
        }

        public int EndGroup()
        {
            return EndGroup(null);
        }

        public int EndGroup(ILRLock lockLR)
        {
            return SendCode(ClrCode.END_GROUP, lockLR);
        }

        public int GetRedLaserIntensity()
        {
            return GetRedLaserIntensity(null);
        }

        public int GetRedLaserIntensity(ILRLock lockLR)
        {
            return Send(new TxnLaserIntensity(ClrCode.GET_LASER_INTENSITY), lockLR);
        }

        public int SetRedLaserIntensity(int nVal)
        {
            return SetRedLaserIntensity(nVal, null);
        }

        public int SetRedLaserIntensity(int nVal, ILRLock lockLR)
        {
            var txn = new TxnLaserIntensity(ClrCode.SET_LASER_INTENSITY);
            txn.Intensity = nVal;
            return Send(txn, lockLR);
        }

        public int GetVersion()
        {
            return GetVersion(null);
        }

        public int GetVersion(ILRLock lockLR)
        {
            var txn = new TxnVersion();
            txn.ClrCode = ClrCode.GET_LASER_VERSION;
            return Send(txn, lockLR);
        }

        public int HomeScanner()
        {
            return HomeScanner(null);
        }

        public int HomeScanner(ILRLock lockLR)
        {
            return Send(new TxnClrHome(), lockLR);
        }

        public int ShutdownScanner()
        {
            return ShutdownScanner(null);
        }

        public int ShutdownScanner(ILRLock lockLR)
        {
            return SendCode(ClrCode.SHUTDOWN, lockLR);
        }

        public int GetScannerInfo()
        {
            return GetScannerInfo(null);
        }

        public int GetScannerInfo(ILRLock lockLR)
        {
            var txn = new TxnClrScannerInfo();
            txn.ClrCode = ClrCode.GET_VERSION;
            return Send(txn, lockLR);
        }

        public int EnableRedLaserFocus(bool bEnable)
        {
            return EnableRedLaserFocus(bEnable, null);
        }

        public int EnableRedLaserFocus(bool bEnable, ILRLock lockLR)
        {
            return Send(new TxnClrEnableRedLaserFocus(bEnable), lockLR);
        }

        public int Linearize()
        {
            return Linearize(null);
        }

        public int Linearize(ILRLock lockLR)
        {
            var txn = new TxnClrLinearization();
            txn.ClrCode = ClrCode.CLR_LINEARIZATION;
            return Send(txn, lockLR);
        }

        public int GenerateStepResponse()
        {
            return GenerateStepResponse(null);
        }

        public int GenerateStepResponse(ILRLock lockLR)
        {
            return Send(new TxnClrGenerateSR(), lockLR);
        }

        public int GetSelfTestConstants()
        {
            return GetSelfTestConstants(null);
        }

        public int GetSelfTestConstants(ILRLock lockLR)
        {
            return SendCode(ClrCode.CLR_COMPLETE_SELFTEST_CONSTANTS, lockLR);
        }

        public int GetEnvironment()
        {
            return GetEnvironment(null);
        }

        public int GetEnvironment(ILRLock lockLR)
        {
            // Firmware before 8.0 reports the external probes in their own transaction.
            int ret = SendCode(ClrCode.READ_ENV, lockLR);
            if (ret >= 0 && _sess.FirmwareVersion.Major < 8)
            {
                GetExtProbes(lockLR);
            }
            return ret;
        }

        public int GetExtProbes()
        {
            return GetExtProbes(null);
        }

        public int GetExtProbes(ILRLock lockLR)
        {
            return Send(new TxnClrExtProbes(), lockLR);
        }

        public int MeasureToolingBall(double rRadius)
        {
            return MeasureToolingBall(rRadius, null);
        }

        public int MeasureToolingBall(double rRadius, ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.TOOLING_BALL);
            txn.Radius = rRadius;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureToolingBallFindFocus(double rRadius)
        {
            return MeasureToolingBallFindFocus(rRadius, null);
        }

        public int MeasureToolingBallFindFocus(double rRadius, ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.BALL_FIND_FOCUS);
            txn.Radius = rRadius;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureTrihedral()
        {
            return MeasureTrihedral(null);
        }

        public int MeasureTrihedral(ILRLock lockLR)
        {
            var txn = new TxnClrMeasureTrihedral();
            txn.ClrCode = ClrCode.MEASURE;
            txn.TargetType = TargetType.TRIHEDRAL;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureSpiralScan(double rLineSpacing, double rPointSpacing, double rRadialOffset, double rStartAngle, double rTerminationRadius, int nStacking, bool bDoppler)
        {
            return MeasureSpiralScan(rLineSpacing, rPointSpacing, rRadialOffset, rStartAngle, rTerminationRadius, nStacking, bDoppler, null);
        }

        public int MeasureSpiralScan(double rLineSpacing, double rPointSpacing, double rRadialOffset, double rStartAngle, double rTerminationRadius, int nStacking, bool bDoppler, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureSpiral(ClrCode.MEASURE, TargetType.SPIRAL);
            txn.LineSpacing = (float)rLineSpacing;
            txn.PointSpacing = (float)rPointSpacing;
            txn.RadialOffset = (float)rRadialOffset;
            txn.StartAngle = (float)rStartAngle;
            txn.TermRadius = (float)rTerminationRadius;
            txn.IsScan = true;
            txn.Stacking = nStacking;
            txn.TgtType = bDoppler ? 1 : 0;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int ScanLine(ITxnClrScan scanInfo)
        {
            return ScanLine(scanInfo, null);
        }

        public int ScanLine(ITxnClrScan scanInfo, ILRLock lockLR)
        {
            // Only the generation-6 scan transaction can be sent.
            TxnClrScan txn = scanInfo as TxnClrScan;
            if (txn == null) return (int)ClrError.InvalidParams;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureMirror()
        {
            return MeasureMirror(null);
        }

        public int MeasureMirror(ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.MIRROR);

            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureReferenceArm()
        {
            return MeasureReferenceArm(null);
        }

        public int MeasureReferenceArm(ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.ReferenceArm);

            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureStare()
        {
            return MeasureStare(null);
        }

        public int MeasureStare(ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.Stare);

            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureDopplerAcceleration(uint windowSize = 1024, DopplerAccelerationStreamFlags streamFlags = DopplerAccelerationStreamFlags.ACCEL_AZ_RAW | DopplerAccelerationStreamFlags.ACCEL_AZ_FILTERED | DopplerAccelerationStreamFlags.ACCEL_EL_FILTERED, ILRLock lockLR = null)
        {
            var txn = new TxnClrMeasureDopplerAcceleration(windowSize);
            txn.StreamFlags = streamFlags;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureEdge(double rRadius, double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2)
        {
            return MeasureEdge(rRadius, rRange, rAz, rEl, rRange2, rAz2, rEl2, null);
        }

        public int MeasureEdge(double rRadius, double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.EDGE);
            txn.Range1 = rRange; txn.Az1 = rAz; txn.El1 = rEl;
            txn.Range2 = rRange2; txn.Az2 = rAz2; txn.El2 = rEl2;
            txn.Radius = rRadius;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureEdgeSearch(double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, double rTolerance, double rClearanceZone, int nStacking, int nMaxIter)
        {
            return MeasureEdgeSearch(rRange, rAz, rEl, rRange2, rAz2, rEl2, rTolerance, rClearanceZone, nStacking, nMaxIter, null);
        }

        public int MeasureEdgeSearch(double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, double rTolerance, double rClearanceZone, int nStacking, int nMaxIter, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureRetroReflector();
            txn.ClrCode = ClrCode.MEASURE;
            txn.TargetType = TargetType.EdgeSearch;
            txn.Range1 = rRange; txn.Az1 = rAz; txn.El1 = rEl;
            txn.Range2 = rRange2; txn.Az2 = rAz2; txn.El2 = rEl2;
            txn.Tolerance = rTolerance;
            txn.SearchRadius = rClearanceZone;
            txn.Stacking = nStacking;
            txn.MaxIter = nMaxIter;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureHole(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rTolerance, int nScanlines, double rClearanceZone, int nStacking)
        {
            return MeasureHole(rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rTolerance, nScanlines, rClearanceZone, nStacking, null);
        }

        public int MeasureHole(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rTolerance, int nScanlines, double rClearanceZone, int nStacking, ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, TargetType.HOLE);
            txn.Range1 = rRange1; txn.Az1 = rAz1; txn.El1 = rEl1;
            txn.Range2 = rRange2; txn.Az2 = rAz2; txn.El2 = rEl2;
            txn.Radius = rTolerance;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts)
        {
            return MeasurePVI(rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts, null);
        }

        public int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts, ILRLock lockLR)
        {
            return MeasurePVI(rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts, 0.0, lockLR);
        }

        public int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints)
        {
            return MeasureSurfacePointEnhanced(rRange, rAz, rEl, rBoxDimension, nStacking, nNumPoints, null);
        }

        public int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints, ILRLock lockLR)
        {
            return MeasureSurfacePointEnhanced(rRange, rAz, rEl, rBoxDimension, nStacking, nNumPoints, 0.0, lockLR);
        }

        public int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints)
        {
            return MeasureSVIntersection(rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rBoxDimension, nStacking, nNumPoints, null);
        }

        public int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints, ILRLock lockLR)
        {
            return MeasureSVIntersection(rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rBoxDimension, nStacking, nNumPoints, 0.0, lockLR);
        }

        public int MeasureRetroReflector(double rRadius, bool bIsSpherical)
        {
            return MeasureRetroReflector(rRadius, bIsSpherical, null);
        }

        public int MeasureRetroReflector(double rRadius, bool bIsSpherical, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureRetroReflector();
            txn.ClrCode = ClrCode.MEASURE;
            txn.TargetType = TargetType.RETROREFLECTR;
            txn.Radius = rRadius;
            txn.IsSpherical = bIsSpherical;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureSurface()
        {
            return MeasureSurface(null);
        }

        public int MeasureSurface(ILRLock lockLR)
        {
            return MeasureSurfaceEx(TargetType.SURFACE_DATA, lockLR);
        }

        public int MeasureSurfaceFindFocus()
        {
            return MeasureSurfaceFindFocus(null);
        }

        public int MeasureSurfaceFindFocus(ILRLock lockLR)
        {
            return MeasureSurfaceEx(TargetType.SurfaceFindFocus, lockLR);
        }

        public int MeasureSurfaceEx(TargetType targType)
        {
            return MeasureSurfaceEx(targType, null);
        }

        public int MeasureSurfaceEx(TargetType targType, ILRLock lockLR)
        {
            var txn = new TxnClrMeasure(ClrCode.MEASURE, targType);
            // The surface is measured where the scanner points now.
            AzElRange at = ((ISessionMV300)_sess).MostRecentPosition;
            if (at != null) { txn.Range1 = at.Range; txn.Az1 = at.Az; txn.El1 = at.El; }
            txn.Compensation = _sess.Prefs.Compensations;
            // Its reply is a surface measurement whatever target type it was asked with.
            lock (_surfaceTxnIds)
            {
                int id = Send(txn, lockLR);
                if (id > 0) _surfaceTxnIds.Add(id);
                return id;
            }
        }

        public int MeasureSectionCut(ITxnClrSectionCut sectCut)
        {
            return MeasureSectionCut(sectCut, null);
        }

        public int MeasureSectionCut(ITxnClrSectionCut sectCut, ILRLock lockLR)
        {
            TxnClrSectionCut txn = sectCut as TxnClrSectionCut;
            if (txn == null) return (int)ClrError.InvalidParams;
            return Send(txn, lockLR);
        }

        public int MeasureUserPatternMetrology(AzElRange[] pts, int nStacking, int nPointsPerSegment, double rShortSegmentLength)
        {
            return MeasureUserPatternMetrology(pts, nStacking, nPointsPerSegment, rShortSegmentLength, null);
        }

        public int MeasureUserPatternMetrology(AzElRange[] pts, int nStacking, int nPointsPerSegment, double rShortSegmentLength, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureUserPatternMetrology(ClrCode.MEASURE, TargetType.USER_PATTERN_METROLOGY);
            txn.Points = pts;
            txn.Stacking = nStacking;
            txn.PointsPerSegment = nPointsPerSegment;
            txn.ShortSegmentLength = rShortSegmentLength;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int TrackTape(AzElRange aerOffTape, AzElRange aerOnTape, AzElRange aerStart, AzElRange aerEnd, double rTolerance, int nStacking, double rTapeWidth, double rTapeThickness, double rMaxSpacing, double rMinSpacing, double rMaxChordHeight, int nNumBsplinePoint, double rMinIntersectionAngle)
        {
            return TrackTape(aerOffTape, aerOnTape, aerStart, aerEnd, rTolerance, nStacking, rTapeWidth, rTapeThickness, rMaxSpacing, rMinSpacing, rMaxChordHeight, nNumBsplinePoint, rMinIntersectionAngle, null);
        }

        public int TrackTape(AzElRange aerOffTape, AzElRange aerOnTape, AzElRange aerStart, AzElRange aerEnd, double rTolerance, int nStacking, double rTapeWidth, double rTapeThickness, double rMaxSpacing, double rMinSpacing, double rMaxChordHeight, int nNumBsplinePoint, double rMinIntersectionAngle, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureTape(ClrCode.MEASURE, TargetType.TAPE);
            txn.Range1 = aerOffTape.Range; txn.Az1 = aerOffTape.Az; txn.El1 = aerOffTape.El;
            txn.Range2 = aerOnTape.Range; txn.Az2 = aerOnTape.Az; txn.El2 = aerOnTape.El;
            txn.Start = aerStart;
            txn.End = aerEnd;
            txn.Tolerance = (float)rTolerance;
            txn.Stacking = nStacking;
            txn.TapeWidth = (float)rTapeWidth;
            txn.TapeThickness = (float)rTapeThickness;
            txn.MaxSpacing = (float)rMaxSpacing;
            txn.MinSpacing = (float)rMinSpacing;
            txn.MaxChordHeight = (float)rMaxChordHeight;
            txn.NumBsplinePoint = nNumBsplinePoint;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int StopAll()
        {
            if (!_sess.Connection.Connected) return (int)ClrError.ClrServerNotConnected;
            return _sess.ForceStop();
        }

        public int GetMotionControlVersion()
        {
            return GetMotionControlVersion(null);
        }

        public int GetMotionControlVersion(ILRLock lockLR)
        {
            return Send(new TxnClrMotionControlVersion(), lockLR);
        }

        public IConfigChecker ConfigChecker()
        {
            return new ConfigChecker.ConfigCheckerAPI(this);
        }

        public int GetConfig(ConfigType ct, bool bUseCache)
        {
            return GetConfig(ct, bUseCache, null);
        }

        public int GetConfig(ConfigType ct, bool bUseCache, ILRLock lockLR)
        {
            var txn = new TxnClrConfiguration(ct);
            txn.ClrCode = ClrCode.GET_CONFIGURATION;
            txn.File = !bUseCache;
            return Send(txn, lockLR);
        }

        public int SetConfig(ICfgGeneric cfg)
        {
            return SetConfig(cfg, null);
        }

        public int SetConfig(ICfgGeneric cfg, ILRLock lockLR)
        {
            return SetConfig(cfg, false, lockLR);
        }

        public int SetConfig(ICfgGeneric cfg, bool useCache)
        {
            return SetConfig(cfg, useCache, null);
        }

        public int SetConfig(ICfgGeneric cfg, bool useCache, ILRLock lockLR)
        {
            if (cfg == null) return (int)ClrError.InvalidParams;
            var txn = new TxnClrConfiguration(cfg);
            txn.ClrCode = ClrCode.SET_CONFIGURATION;
            txn.File = !useCache;
            return Send(txn, lockLR);
        }

        public int GetConfigIds()
        {
            return GetConfigIds(null);
        }

        public int GetConfigIds(ILRLock lockLR)
        {
            return Send(new TxnConfigIds(), lockLR);
        }

        public int GetSigProc()
        {
            return GetSigProc(null);
        }

        public int GetSigProc(ILRLock lockLR)
        {
            var txn = new TxnClrSigProc();
            txn.Set = false;
            return Send(txn, lockLR);
        }

        public int SetSigProc(ITxnClrSigProc sig)
        {
            return SetSigProc(sig, null);
        }

        public int SetSigProc(ITxnClrSigProc sig, ILRLock lockLR)
        {
            TxnClrSigProc txn = sig as TxnClrSigProc;
            if (txn == null) return (int)ClrError.InvalidParams;
            txn.Set = true;
            return Send(txn, lockLR);
        }

        public int MotionParamToCfg()
        {
            return Send(new TxnClrMotionControlParameter(false), null);
        }

        public int CfgToMotionParam()
        {
            return Send(new TxnClrMotionControlParameter(false), null);
        }

        public int CommitToMotionParam()
        {
            return CommitToMotionParam(null);
        }

        public int CommitToMotionParam(ILRLock lockLR)
        {
            return Send(new TxnClrMotionControlParameter(true), lockLR);
        }

        public int MotionDataCollection(AxisType axis, double step, double speed, int time)
        {
            return MotionDataCollection(axis, step, speed, time, null);
        }

        public int MotionDataCollection(AxisType axis, double step, double speed, int time, ILRLock lockLR)
        {
            var txn = new TxnClrMotionData();
            txn.Axis = axis;
            txn.Step = step;
            txn.Speed = speed;
            txn.Time = time;
            return Send(txn, lockLR);
        }

        public int GetMotionDataFile(string file)
        {
            return GetMotionDataFile(file, null);
        }

        public int GetMotionDataFile(string file, ILRLock lockLR)
        {
            var txn = new TxnClrMotionFile();
            txn.FileName = file;
            return Send(txn, lockLR);
        }

        public int SetAmplifier(AxisType amplifier, bool powerON)
        {
            return SetAmplifier(amplifier, powerON, null);
        }

        public int SetAmplifier(AxisType amplifier, bool powerON, ILRLock lockLR)
        {
            var txn = new TxnClrSetAmp();
            txn.Axis = amplifier;
            txn.MotorEnabled = powerON;
            return Send(txn, lockLR);
        }

        public ICalDriveFile NewCalDriveFile()
        {
            return new AlbeNex.LR.Core6.CalDriveFile();
        }

        public void FireGeneralNotification(GeneralNotificationLevel level, string message)
        {
            OnGeneralNotification?.Invoke(this, new GeneralNotificationArgs(level, message));
        }

        public int SetHygroClipOverride(double temperature, double humidity)
        {
            return SetHygroClipOverride(temperature, humidity, null);
        }

        public int SetHygroClipOverride(double temperature, double humidity, ILRLock lockLR)
        {
            var txn = new TxnClrEnvironment();
            txn.ClrCode = ClrCode.CLR_COMPLETE_SET_OVERRIDE_HYGRO;
            txn.TemperatureAir = temperature;
            txn.Humidity = humidity;
            return Send(txn, lockLR);
        }

        public int AutoLinearize()
        {
            // It takes no lock of its own: it runs under whatever lock is current (the self test's).
            return Linearize(((ILockManagerInternal)LockManager).CurrentLock);
        }

        public int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts, double rQualityThreshold, ILRLock lockLR)
        {
            _pviRouting = PVIRouting.PVI;
            return MeasureBox(TargetType.PVI, rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts, rQualityThreshold, lockLR);
        }

        public int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints, double rQualityThreshold, ILRLock lockLR)
        {
            _pviRouting = PVIRouting.SurfacePointEnhanced;
            return MeasureBox(TargetType.ENHANCED_SURFACE_DATA, rRange, rAz, rEl, rRange, rAz, rEl, rBoxDimension, nStacking, nNumPoints, rQualityThreshold, lockLR);
        }

        public int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints, double rQualityThreshold, ILRLock lockLR)
        {
            _pviRouting = PVIRouting.SVI;
            return MeasureBox(TargetType.SV_INTERSECTION, rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rBoxDimension, nStacking, nNumPoints, rQualityThreshold, lockLR);
        }

        public int MeasureSphereFit(AzElRange nomCenterPoint, double radius, int stacking, double qualityThreshold)
        {
            return MeasureSphereFit(nomCenterPoint, radius, stacking, qualityThreshold, null);
        }

        public int MeasureSphereFit(AzElRange nomCenterPoint, double radius, int stacking, double qualityThreshold, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureSphereFit();
            txn.ClrCode = ClrCode.MEASURE;
            txn.Range1 = nomCenterPoint.Range; txn.Az1 = nomCenterPoint.Az; txn.El1 = nomCenterPoint.El;
            txn.Radius = radius;
            txn.Stacking = stacking;
            txn.QualityThreshold = qualityThreshold;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int MeasureScanPath(AzElRange[] points, double[] velocities, int stacking, bool doppler)
        {
            return MeasureScanPath(points, velocities, stacking, doppler, null);
        }

        public int MeasureScanPath(AzElRange[] points, double[] velocities, int stacking, bool doppler, ILRLock lockLR)
        {
            if (points == null || points.Length < 2) return (int)ClrError.InvalidParams;
            var txn = new TxnClrMeasureScanPath();
            txn.ClrCode = ClrCode.MEASURE;
            txn.SetPoints(points, velocities ?? Enumerable.Repeat(2.0, points.Length).ToArray());
            txn.Stacking = stacking;
            txn.Doppler = doppler;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }

        public int SendMCMDBCommand(JsonCommand command, ILRLock lockLR)
        {
            if (command == null) return (int)ClrError.InvalidParams;
            return Send(new TxnClrJson(ClrCode.ClrGenericJson, command.ToJson()), lockLR);
        }

        public int ExecuteEmbeddedScript(string command)
        {
            return ExecuteEmbeddedScript(command, null);
        }

        public int ExecuteEmbeddedScript(string command, ILRLock lockLR)
        {
            if (string.IsNullOrEmpty(command)) return (int)ClrError.InvalidParams;
            var txn = new TxnClrText();
            txn.ClrCode = ClrCode.CLR_COMPLETE_EXECUTE_SCRIPT;
            // the script is a file in the LR's embedded bin folder (its name packs as the file name)
            txn.Filename = command;
            txn.Text = command;
            return Send(txn, lockLR);
        }

        public int StartPositionStream()
        {
            return StartPositionStream(null);
        }

        public int StartPositionStream(ILRLock lockLR)
        {
            return SendCode(ClrCode.CLR_COMPLETE_START_POS_STREAM, lockLR);
        }

        public int StopPositionStream()
        {
            return StopPositionStream(null);
        }

        public int StopPositionStream(ILRLock lockLR)
        {
            return SendCode(ClrCode.CLR_COMPLETE_STOP_POS_STREAM, lockLR);
        }

        public int HomeAxis(AxisType axis)
        {
            return HomeAxis(axis, null);
        }

        public int HomeAxis(AxisType axis, ILRLock lockLR)
        {
            return Send(new TxnClrHomeAxis(axis), lockLR);
        }

        public int ReadHeadSeparation(AxisType axis)
        {
            return ReadHeadSeparation(axis, null);
        }

        public int ReadHeadSeparation(AxisType axis, ILRLock lockLR)
        {
            var txn = new TxnClrReadHeadSeparation();
            txn.Axis = (uint)axis;
            return Send(txn, lockLR);
        }

        public int SendJson(string json, ILRLock lockLR)
        {
            if (json == null) return (int)ClrError.InvalidParams;
            return Send(new TxnClrJson(ClrCode.ClrJson, json), lockLR);
        }

        public int SendCameraJson(string json, ILRLock lockLR = null)
        {
            if (json == null) return (int)ClrError.InvalidParams;
            return Send(new TxnClrCameraJson(json), lockLR);
        }

        public int GetFanStatus(SystemFan which = SystemFan.All, ILRLock lockLR = null)
        {
            var txn = new TxnClrFanStatus(ClrCode.ClrGetFanStatus);
            txn.Mask = which;
            return Send(txn, lockLR);
        }

        public int SetFanStatus(SystemFan which, SystemFan desiredStatus, ILRLock lockLR = null)
        {
            var txn = new TxnClrFanStatus(ClrCode.SET_FAN_STATUS);
            txn.Mask = which;
            txn.Status = desiredStatus;
            return Send(txn, lockLR);
        }

        public int MeasureToolingBallDefocus(AzElRange loc, double rangeOffset, uint sampleSize = 100u)
        {
            return MeasureToolingBallDefocus(loc, rangeOffset, sampleSize, null);
        }

        public int MeasureToolingBallDefocus(AzElRange loc, double rangeOffset, uint sampleSize, ILRLock lockLR)
        {
            var txn = new TxnClrMeasureToolingBallDefocus();
            txn.Range1 = loc.Range; txn.Az1 = loc.Az; txn.El1 = loc.El;
            txn.RangeOffset = rangeOffset;
            txn.SampleSize = sampleSize;
            txn.Compensation = _sess.Prefs.Compensations;
            return Send(txn, lockLR);
        }
    }
}
