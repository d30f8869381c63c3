/*
 * Declares part of the controller: private fields for a session, a synchronous call wrapper and a
 * routing object, plus the public events for transactions, scan data, group progress and
 * linearization.
 */
using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Controller5
{
    partial class ClrController : IClrControllerInternal, IClrController
    {
        Comm5.Session _sess;

        SynchronousCallWrapper _blockingCallWrapper;

        PVIRouting _pviRouting;
        #region Events

        /// <summary>
        /// Carries a transaction as the base ITxn type; the events below carry narrower transaction
        /// interfaces.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxn>> OnClrTransaction;
        public event EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>> OnFocusLimits;
        public event EventHandler<ClrEventArgsTxn<ITxnClrPosition>> OnPosition;
        public event EventHandler<ClrEventArgsTxn<ITxnClrChart>> OnUpdateChart;
        public event EventHandler<ClrEventArgsTxn<ITxnClrScanData>> OnScanData;
        public event EventHandler<ClrEventArgsTxn<ITxnClrStareScanData>> OnStareScanData;
        /// <summary>
        /// These notifications use plain ClrEventArgs with no transaction attached.
        /// </summary>
        public event EventHandler<ClrEventArgs> OnScanDone;
        public event EventHandler<ClrEventArgs> OnGroupStart;
        public event EventHandler<ClrEventArgs> OnGroupDone;

        /// <summary>
        /// Both linearization events share one argument type, so one handler method can subscribe
        /// to either.
        /// </summary>
        public event EventHandler<ClrEventArgsTxn<ITxnClrLinearization>> OnLinearizationUpdate;
        public event EventHandler<ClrEventArgsTxn<ITxnClrLinearization>> OnLinearization;
        #endregion Events

    }
}
