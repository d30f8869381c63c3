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
    /// The events of every controller interface generation 6 implements; OnReceivedTransaction raises them.
    /// </summary>
    internal partial class ClrController
    {
        public event EventHandler<ClrEventArgsTxn<ITxn>> OnClrTransaction;
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>> OnFocusLimits;
        public event EventHandler<ClrEventArgsTxn<ITxnClrPosition>> OnPosition;
        public event EventHandler<ClrEventArgsTxn<ITxnClrChart>> OnUpdateChart;
        public event EventHandler<ClrEventArgsTxn<ITxnClrScanData>> OnScanData;
        public event EventHandler<ClrEventArgsTxn<ITxnClrStareScanData>> OnStareScanData;
        public event EventHandler<ClrEventArgsTxn<ITxnClrDopplerAccelerationStreamData>> OnDopplerAccelerationStreamData;
        public event EventHandler<ClrEventArgs> OnScanDone;
        public event EventHandler<ClrEventArgs> OnGroupStart;
        public event EventHandler<ClrEventArgs> OnGroupDone;
        public event EventHandler<ClrEventArgsTxn<ITxnClrLinearization>> OnLinearizationUpdate;
        public event EventHandler<ClrEventArgsTxn<ITxnClrLinearization>> OnLinearization;
        public event EventHandler<ClrEventArgs> OnHomed;
        public event EventHandler<ClrEventArgsTxn<ITxnClrHome>> OnHome;
        public event EventHandler<ClrEventArgs> OnShutdownComplete;
        public event EventHandler<ClrEventArgsTxn<ITxnLaserIntensity>> OnRedLaserIntensity;
        public event EventHandler<ClrEventArgsTxn<ITxnClrEnableRedLaserFocus>> OnEnableRedLaserFocus;
        public event EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>> OnSectionCutDone;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureUserPatternMetrology>> OnUserPatternMetrologyDone;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureTape>> OnTrackTapeDone;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredToolingBall;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>> OnMeasuredTrihedral;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredMirror;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredReferenceArm;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredStare;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredEdge;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredEdgeSearch;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredHole;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredPVI;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureRetroReflector>> OnMeasuredRetroreflector;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredSVIntersection;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredSurface;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureDopplerAcceleration>> OnMeasuredDopperAcceleration;
        public event EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>> OnEnvironment;
        public event EventHandler<ClrEventArgsTxn<ITxnClrExtProbes>> OnExtProbes;
        public event EventHandler<ClrEventArgs> OnStop;
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraFocus>> OnCameraFocus;
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraZoom>> OnCameraZoom;
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraZoomFactor>> OnCameraZoomFactor;
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraAutoFocus>> OnCameraAutoFocusEnable;
        public event EventHandler<ClrEventArgsTxn<ITxnClrScannerInfo>> OnScannerInfo;
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnActiveFocus;
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnFocusStage;
        public event EventHandler<ClrEventArgsTxn<ITxnVersion>> OnVersion;
        public event EventHandler<SNREventArgs> OnSNRUpdate;
        public event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSRUpdate;
        public event EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>> OnGenerateSR;
        public event EventHandler<ClrEventArgs> OnAFWarningUpdate;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionControlVersion>> OnMotionControlVersion;
        public event EventHandler<ClrEventArgs> OnAFLimitsWarningUpdate;
        public event EventHandler<GeneralNotificationArgs> OnGeneralNotification;
        public event EventHandler<ClrEventArgsTxn<ITxnClrSigProc>> OnSigProc;
        public event EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>> OnSetAmplifier;
        public event EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>> OnConfiguration;
        public event EventHandler<ClrEventArgsTxn<ITxnConfigIds>> OnConfigIds;
        public event EventHandler<ClrEventArgs> OnMotionParam;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionData>> OnMotionData;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>> OnMotionFile;
        public event EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>> OnSetHygroClipOverride;
        public event EventHandler<ClrEventArgsTxn<ITxnHardwareState>> OnHardwareState;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureSphereFit>> OnMeasuredSphereFit;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureScanPath>> OnMeasuredScanPath;
        public event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnMCMDBCommand;
        public event EventHandler<ClrEventArgs> OnExecuteEmbeddedScript;
        public event EventHandler<ClrEventArgs> OnStartPositionStream;
        public event EventHandler<ClrEventArgsTxn<ITxnClrPositionStream>> OnUpdatePositionStream;
        public event EventHandler<ClrEventArgs> OnStopPositionStream;
        public event EventHandler<ClrEventArgsTxn<ITxnClrReadHeadSeparation>> OnReadHeadSeparation;
        public event EventHandler<ClrEventArgs> OnHomedAxis;
        public event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnClrJson;
        public event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnClrUpdateJson;
        public event EventHandler<ClrEventArgsTxn<ITxnClrJson>> OnClrCameraJson;
        public event EventHandler<ClrEventArgsTxn<ITxnClrFanStatus>> OnClrFanStatus;
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureToolingBallDefocus>> OnMeasuredToolingBallDefocus;
    }
}
