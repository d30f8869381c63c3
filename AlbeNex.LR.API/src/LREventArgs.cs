using AlbeNex.LR.Controller;
using System;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Generic EventArgs for user feedback events on long running routines.
    /// </summary>
    /// <remarks>
    /// This class is used by the following LRController events:
    /// <list>
    /// <item><description>LRController.MoveCompleted</description></item>
    /// <item><description>LRController.ReturnHomeCompleted</description></item>
    /// <item><description>LRController.FlipCompleted</description></item>
    /// <item><description>LRController.SelfTestCompleted</description></item>
    /// <item><description>LRController.HansenCalCompleted</description></item>
    /// <item><description>LRController.OptimizeCompleted</description></item>
    /// <item><description>LRController.FrameScanCompleted</description></item>
    /// <item><description>LRController.FrameResultCaptured</description></item>
    /// <item><description>LRController.PointScanCompleted</description></item>
    /// <item><description>LRController.PointResultCaptured</description></item>
    /// <item><description>LRController.MetrologyPointScanCompleted</description></item>
    /// <item><description>LRController.MetrologyPointResultCaptured</description></item>
    /// <item><description>LRController.MasterWhereAreYouCompleted</description></item>
    /// <item><description>LRController.MasterSphereCenterCompleted</description></item>
    /// <item><description>LRController.MasterSphereCenterMeasured</description></item>
    /// <item><description>LRController.MasterSphereRadiusCompleted</description></item>
    /// <item><description>LRController.MasterSphereSMRRadiusCompleted</description></item>
    /// <item><description>LRController.MasterSphereTrackingBallCapturedRadiusCompleted</description></item>
    /// <item><description>LRController.ZeroMeasureCompleted</description></item>
    /// <item><description>LRController.LMSRCPCalibProgress</description></item>
    /// <item><description>LRController.CalibrationProgress</description></item>
    /// <item><description>LRController.CalibrateXYZCompleted</description></item>
    /// <item><description>LRController.CalibrateXYZCount</description></item>
    /// <item><description>LRController.CalibrateXYZMeasurement</description></item>
    /// <item><description>LRController.CalibrateXYZSphereMeasured</description></item>
    /// <item><description>LRController.CalibrateXYZSnapshotsCaptured</description></item>
    /// </list>
    /// Check the Success property to see if this sub-operation succeeded or not.
    /// Check the Error property to determine the nature of the failure.
    /// Check the TxnID to see if this event corresponds to a request made by your code.
    /// </remarks>
    public class LREventArgs : EventArgs
    {
        /// <summary>
        /// The identifier you provided when you started this sub-operation.
        /// </summary>
        /// <remarks>
        /// To minimize the chance that this value will clash with another use of the same value,
        /// choose a random non-zero value to pass in.
        /// Internally, the LRController will use certain identifiers related to startup, shutdown, and other
        /// sub-miniscule operations.  By default, those operations are sent through with
        /// ID value 0.
        /// </remarks>
        public Int32 TxnID { get; internal set; }

        /// <summary>
        /// Did this operation succeed or fail?
        /// </summary>
        public Boolean Success { get; internal set; }

        /// <summary>
        /// What was the nature of the failure?
        /// </summary>
        public LRError Error { get; internal set; }

        /// <summary>
        /// Provides a human-readable message describing the LRError.
        /// </summary>
        public String ErrorString { get; internal set; }


        /// <summary>
        /// The error text is taken from the shared lookup table for this code.
        /// </summary>
        internal LREventArgs(Int32 id, Boolean success, LRError error)
        {
            TxnID = id;
            Success = success;
            Error = error;
            // The text follows the error code even when success is true.
            ErrorString = ErrorLookup.ErrorToString(error.ToInternal());
        }

        /// <summary>
        /// Use this overload when the device supplies its own message, which then replaces the
        /// lookup text.
        /// </summary>
        internal LREventArgs(Int32 id, Boolean success, LRError error, String errorString)
        {
            TxnID = id;
            Success = success;
            Error = error;
            // The string is stored as given, even if it is null.
            ErrorString = errorString;
        }
    }
}
