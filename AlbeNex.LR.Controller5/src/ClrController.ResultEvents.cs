using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.Controller5
{
    internal partial class ClrController : IClrControllerInternal, IClrController
    {
        #region Definitions of methods

        #region Measurement run methods

        /// <summary>
        /// Runs a point by point measurement.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredPVI;

        /// <summary>
        /// Run a retroreflector measurement
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasureRetroReflector>> OnMeasuredRetroreflector;

        /// <summary>
        /// Run a star measurement
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredSVIntersection;

        /// <summary>
        /// Run a surface measurement
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrMeasure>> OnMeasuredSurface;

        /// <summary>
        /// Raised when a signal processing transaction completes; the payload carries the finished
        /// ITxnClrSigProc transaction.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrSigProc>> OnSigProc;
        #endregion

        #region Auxilliary information methods

        /// <summary>	Run environmental sensor reading. </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>> OnEnvironment;

        /// <summary>
        /// Run a request on external probes
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrExtProbes>> OnExtProbes;

        /// <summary>Run a stop of the tracker. </summary>
        public event EventHandler<ClrEventArgs> OnStop;
        #endregion

        /// <summary>
        /// Run a camera focus transaction
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraFocus>> OnCameraFocus;

        /// <summary>
        /// Run a camera zoom transaction
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraZoom>> OnCameraZoom;

        /// <summary>
        /// Run a camera zoom factor transaction
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraZoomFactor>> OnCameraZoomFactor;

        /// <summary>
        /// Raised when a camera auto focus enable transaction completes, carrying the
        /// ITxnClrCameraAutoFocus result.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrCameraAutoFocus>> OnCameraAutoFocusEnable;

        /// <summary>
        /// Raised when a scanner information request completes, carrying the ITxnClrScannerInfo
        /// result.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrScannerInfo>> OnScannerInfo;

        /// <summary>
        /// Raised when a focus stage transaction completes; the payload type is ITxnClrFocusStage
        /// even though the event name says active focus.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>> OnActiveFocus;
        #endregion
    }
}
