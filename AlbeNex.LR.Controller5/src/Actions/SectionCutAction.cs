/*
 * Holds the settings for one section-cut measurement and submits them to a controller, then
 * reports the measured points through progress and done events. The settings can be edited through
 * the grid-style properties, which read and write straight through to one transaction object, or
 * filled in from a string array by SetParameters. Execute subscribes to three controller events,
 * sends the transaction and keeps the returned id. Each scan-data batch is added to a running list
 * and reported as progress with only that batch's points. A done event carrying the matching id,
 * or any stop event, removes the subscriptions and reports done with every point collected in the
 * run.
 */
using System;
using System.ComponentModel;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Controller5.Actions
{
    class SectionCutAction : Action, ISectionCutAction
    {
        /// <summary>
        /// Name placed in every ScanActionData this action raises; SetParameters overwrites it with
        /// substrs[1].
        /// </summary>
        private string _sLabel = "SectionCut";

        /// <summary>
        /// Id returned by MeasureSectionCut. A negative value is an error code, and the handlers
        /// set it back to 0 once the action finishes.
        /// </summary>
        private int _tid;
        /// <summary>
        /// Stays null until Execute runs; the handlers need it to detach themselves from the
        /// controller's events.
        /// </summary>
        private IClrController _controller = null;
        /// <summary>
        /// Collects every point received during one run and is passed whole to the done event;
        /// Execute replaces it at the start of each run.
        /// </summary>
        private MList<AzElRangeQuality> _actionPoints = null;

        /// <summary>
        /// Every parameter property reads and writes this one instance, and Execute sends this same
        /// object to MeasureSectionCut.
        /// </summary>
        private TxnClrSectionCut _sectCut = new TxnClrSectionCut();

        [Description("The name for the results")]
        [Category("Parameters")]
        public string Label
        {
            get
            {
                return _sLabel;
            }
            set
            {
                _sLabel = value;
            }
        }

        /// <summary>
        /// The Az and El parts of each point use AngleConverter, and the Range parts use
        /// LinearConverter.
        /// </summary>
        [Description("The azimuth plane normal value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("PlaneNormal")]
        public double AzPlnNormal
        {
            get
            {
                return _sectCut.PlaneNormal.Az; 
            }
            set
            {
                _sectCut.PlaneNormal.Az = value;
            }
        }

        [Description("The elevation plane normal value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("PlaneNormal")]
        public double ElPlnNormal
        {
            get
            {
                return _sectCut.PlaneNormal.El; 
            }
            set
            {
                _sectCut.PlaneNormal.El = value;
            }
        }

        [Description("The range plane normal value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("PlaneNormal")]
        public double RangePlnNormal
        {
            get
            {
                return _sectCut.PlaneNormal.Range; 
            }
            set
            {
                _sectCut.PlaneNormal.Range = value;
            }
        }
        [Description("The azimuth plane point value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("PlanePoint")]
        public double AzPlnPoint
        {
            get
            {
                return _sectCut.PlanePoint.Az; 
            }
            set
            {
                _sectCut.PlanePoint.Az = value;
            }
        }

        [Description("The elevation plane point value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("PlanePoint")]
        public double ElPlnPoint
        {
            get
            {
                return _sectCut.PlanePoint.El; 
            }
            set
            {
                _sectCut.PlanePoint.El = value;
            }
        }

        [Description("The range plane point value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("PlanePoint")]
        public double RangePlnPoint
        {
            get
            {
                return _sectCut.PlanePoint.Range; 
            }
            set
            {
                _sectCut.PlanePoint.Range = value;
            }
        }

        [Description("The azimuth scan start value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("ScanStart")]
        public double AzScanStart
        {
            get
            {
                return _sectCut.ScanStart.Az;
            }
            set
            {
                _sectCut.ScanStart.Az = value;
            }
        }

        [Description("The elevation scan start value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("ScanStart")]
        public double ElScanStart
        {
            get
            {
                return _sectCut.ScanStart.El;
            }
            set
            {
                _sectCut.ScanStart.El = value;
            }
        }

        [Description("The range scan start value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("ScanStart")]
        public double RangeScanStart
        {
            get
            {
                return _sectCut.ScanStart.Range;
            }
            set
            {
                _sectCut.ScanStart.Range = value;
            }
        }

        [Description("The azimuth scan end value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("ScanEnd")]
        public double AzScanEnd
        {
            get
            {
                return _sectCut.ScanEnd.Az;
            }
            set
            {
                _sectCut.ScanEnd.Az = value;
            }
        }

        [Description("The elevation scan end value")]
        [TypeConverter(typeof(AngleConverter))]
        [Category("ScanEnd")]
        public double ElScanEnd
        {
            get
            {
                return _sectCut.ScanEnd.El;
            }
            set
            {
                _sectCut.ScanEnd.El = value;
            }
        }

        [Description("The range scan end value")]
        [TypeConverter(typeof(LinearConverter))]
        [Category("ScanEnd")]
        public double RangeScanEnd
        {
            get
            {
                return _sectCut.ScanEnd.Range;
            }
            set
            {
                _sectCut.ScanEnd.Range = value;
            }
        }

        /// <summary>
        /// Stored as a double with no narrowing, unlike the float-cast parameters below.
        /// </summary>
        [Description("oblivian detection")]
        [Category("Parameters")]
        public double QualityTreshold
        {
            get
            {
                return _sectCut.QualityThreshold;
            }
            set
            {
                _sectCut.QualityThreshold = value;
            }
        }

        [Description("Reserved")]
        [Category("Parameters")]
        public double Spare1
        {
            get
            {
                return _sectCut.Spare1;
            }
            set
            {
                // The value is narrowed to float, so reading it back can differ slightly; for
                // example, 0.1 comes back as about 0.10000000149.
                _sectCut.Spare1 = (float)value;
            }
        }

        [Description("Compensations to perform on the measured points")]
        [Category("Parameters")]
        public Compensation Compensation
        {
            get
            {
                return _sectCut.Compensation;
            }
            set
            {
                _sectCut.Compensation = value;
            }
        }
		
      [Description("Approximate distance to move from one measurement to the next")]
      [Category("Parameters")]
      [TypeConverter(typeof(LinearConverter))]
      public double MoveIncrementDist
      {
          get
          {
              return _sectCut.MoveIncrementDist;
          }
          set
          {
              // Narrowed to float like ChordHeightLimit and MaxContigLowQual, so the round-trip
              // precision loss described for Spare1 applies here too.
              _sectCut.MoveIncrementDist = (float)value;
          }
      }
		
      [Description("Maximum chord height allowed")]
      [Category("Parameters")]
      [TypeConverter(typeof(LinearConverter))]
      public double ChordHeightLimit
      {
          get
          {
              return _sectCut.ChordHeightLimit;
          }
          set
          {
              _sectCut.ChordHeightLimit = (float)value;
          }
      }

      [Description("Maximum number contiguous low threshold points")]
      [Category("Parameters")]
      public double MaxContigLowQual
      {
          get
          {
              return _sectCut.MaxContigLowQual;
          }
          set
          {
              // A point count, but exposed as a double and narrowed to float before storage;
              // fractional input is not rejected.
              _sectCut.MaxContigLowQual = (float)value;
          }
      }
		
      [Description("Maximum number of points to measure")]
      [Category("Parameters")]
      public int MaxPointsToMeasure
      {
          get
          {
              return _sectCut.MaxPointsToMeasure;
          }
          set
          {
              // Passed through with no range check; zero or negative values reach the transaction
              // unchanged.
              _sectCut.MaxPointsToMeasure = value;
          }
      }

        //-----------------------------------------------------------------
        // Execute
        //-----------------------------------------------------------------
        public override void Execute(IClrController controller)
        {
            // Kept so the handlers, which have no other reference to the controller, can detach
            // themselves later.
            _controller = controller;
            // A fresh list for each run keeps points from an earlier Execute out of this run's
            // results.
            _actionPoints = new MList<AzElRangeQuality>();

            //------------------
            // handle events from the Controller
            //------------------
            controller.OnScanData += new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
            // The handlers are attached before the request is sent, so events raised as soon as
            // the transaction starts are not missed.
            controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);
            controller.OnSectionCutDone += new EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(controller_OnSectionCutDone);

            // The id returned here is what controller_OnSectionCutDone compares against, to pick
            // out this action's done event.
            _tid = _controller.MeasureSectionCut(_sectCut);
            // A negative return means the request was refused, so no done or stop event can be
            // relied on to clean up; the error path must detach and report here.
            if (_tid < 0)
            {
                // Removing through a newly built delegate works because delegates of the same
                // method and target compare equal.
                controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                controller.OnSectionCutDone -= new EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(controller_OnSectionCutDone);

                // The negative id is itself the error code, cast straight to ClrError.
                ClrError cerr = (ClrError)_tid;
                // The done event carries the new empty point list and the text lookup for the
                // error code.
                ScanActionData evt = new ScanActionData(Label, 0, _actionPoints, cerr, ErrorLookup.ErrorToString(cerr));
                FireEventDone(evt);
            }
        }

        //-----------------------------------------------------------------
        // controller_OnSectionCutDone
        //-----------------------------------------------------------------
        private void controller_OnSectionCutDone(object sender, ClrEventArgsTxn<ITxnClrSectionCut> e)
        {
            // The controller raises done events for every transaction, so only the one whose id
            // matches this action's request is handled.
            if (_tid == e.TransID)
            {
                // Clearing the id marks the action as finished.
                _tid = 0;

                if (_controller != null)
                {
                    _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                    _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                    _controller.OnSectionCutDone -= new EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(controller_OnSectionCutDone);
                }
                // Delivers all accumulated points together with the error code and text reported
                // by the controller.
                ScanActionData eventArgs = new ScanActionData(Label, 0, _actionPoints, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventDone(eventArgs);
            }
        }

        //-----------------------------------------------------------------
        // controller_OnStop
        //-----------------------------------------------------------------
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            // Any stop event from the controller ends this action, whatever transaction id is
            // current.
            _tid = 0;
            
            if (_controller != null)
            {
                _controller.OnScanData -= new EventHandler<ClrEventArgsTxn<ITxnClrScanData>>(controller_OnScanData);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
                _controller.OnSectionCutDone -= new EventHandler<ClrEventArgsTxn<ITxnClrSectionCut>>(controller_OnSectionCutDone);
            }

            // STOP_REQUESTED is reported whatever the event holds, and the points measured before
            // the stop are still delivered.
            ScanActionData eventArgs = new ScanActionData(Label, 0, _actionPoints,
                ClrError.STOP_REQUESTED,
                ErrorLookup.ErrorToString(ClrError.STOP_REQUESTED));

            FireEventDone(eventArgs);
        }

        //-----------------------------------------------------------------
        // controller_OnScanData
        //-----------------------------------------------------------------
        private void controller_OnScanData(object sender, ClrEventArgsTxn<ITxnClrScanData> e)
        {
            // Failed batches and batches with no scan data are dropped with no progress event, so
            // their points never reach the final result.
            if (e.Success && e.Txn != null && e.Txn.ScanData != null) 
            {
                // A new list per batch means each progress event carries only that batch; for
                // example, batches of 5 and 3 points give progress lists of 5 and 3 and a done
                // list of 8.
                MList<AzElRangeQuality> actionLastPoints = new MList<AzElRangeQuality>();

                foreach (AzElRangeVectorQuality item in e.Txn.ScanData)
                {
                    // Only the point and quality of each item are kept; the same object is put
                    // into both lists.
                    AzElRangeQuality pt = new AzElRangeQuality(item.Point, item.Quality);
                    _actionPoints.Add(pt);
                    actionLastPoints.Add(pt);
                }

                ScanActionData eventArgs = new ScanActionData(Label, 0, actionLastPoints, e.Error.ErrorCode, e.Error.ErrorString);
                FireEventProgress(eventArgs);
            }
        }

        //-----------------------------------------------------------------
        // SetParameters
        //-----------------------------------------------------------------
        public override Boolean SetParameters(String[] substrs)
        {
            // Starts false, so an array that is too short returns false without changing any
            // field.
            bool success = false;

            // Needs at least 21 entries; index 0 is not read, and entries past index 20 are
            // ignored.
            if (substrs.Length >= 21)
            {
                success = true;
                // Fields are written as they are parsed, so a failure partway through returns
                // false but leaves the label and the earlier fields already changed.
                try
                {
                    this._sLabel = substrs[1];

                    //-------------------------
                    // Plane Normal
                    //-------------------------
                    double Az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[2]));
                    // Angles and ranges are entered in user display units and converted through
                    // DisplayFormat before being stored; the property setters do no such
                    // conversion.
                    double El = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[3])); ;
                    double Range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[4])); ;
                    _sectCut.PlaneNormal.Az = Az;
                    _sectCut.PlaneNormal.El = El;
                    _sectCut.PlaneNormal.Range = Range;

                    //-------------------------
                    // Plane Point
                    //-------------------------
                    Az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[5]));
                    El = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[6]));
                    Range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[7]));
                    _sectCut.PlanePoint.Az = Az;
                    _sectCut.PlanePoint.El = El;
                    _sectCut.PlanePoint.Range = Range;

                    //-------------------------
                    // Start
                    //-------------------------
                    Az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[8]));
                    El = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[9]));
                    Range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[10]));
                    _sectCut.ScanStart.Az = Az;
                    _sectCut.ScanStart.El = El;
                    _sectCut.ScanStart.Range = Range;

                    //-------------------------
                    // End
                    //-------------------------
                    Az = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[11]));
                    El = DisplayFormat.TheInstance.UserUnitsToAngularUnits(Convert.ToDouble(substrs[12]));
                    Range = DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[13]));

                    _sectCut.ScanEnd.Az = Az;
                    _sectCut.ScanEnd.El = El;
                    _sectCut.ScanEnd.Range = Range;

                    // The quality threshold, Spare1 and the low-quality count are stored as given,
                    // with no unit conversion.
                    _sectCut.QualityThreshold = Convert.ToDouble(substrs[14]);
                    _sectCut.Spare1 = (float)Convert.ToDouble(substrs[15]);
                    // Enum.Parse ignores case and takes its type from the current Compensation
                    // value; an unknown name throws, so the method returns false.
                    _sectCut.Compensation = (Compensation)Enum.Parse(_sectCut.Compensation.GetType(), substrs[16], true);
					// The move increment and the chord height are linear values, converted from
					// user units and then narrowed to float.
					_sectCut.MoveIncrementDist = (float)DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[17]));
					_sectCut.ChordHeightLimit = (float)DisplayFormat.TheInstance.UserUnitsToLinearUnits(Convert.ToDouble(substrs[18]));
                    _sectCut.MaxContigLowQual = (float)Convert.ToDouble(substrs[19]);
					// Convert.ToInt32 throws on text such as "12.5", and that failure is caught
					// below.
					_sectCut.MaxPointsToMeasure = Convert.ToInt32(substrs[20]);
                }
                catch (Exception)
                {
                    success = false;
                }
            }

            // True only when the array had enough entries and every one parsed.
            return success;
        }
    }
}
