/*
 * Asks an MV300 controller to measure and fit a sphere, then reports the fitted location, quality
 * and radius. Execute subscribes to OnMeasuredSphereFit and starts the measurement with the
 * nominal location, radius, stacking and quality threshold held in the fields. It then stores the
 * returned transaction id. The handler acts only on the event whose TransID matches, and fires the
 * done event once. A negative id means the start failed: it is reported right away as an error
 * code.
 */
using System.ComponentModel;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6.Actions
{
	/// <summary>
	/// This is the SphereFitAction class.
	/// </summary>
	class SphereFitAction : Action, ISphereFitAction
	{
	    private string _sLabel = "SphereFit";
        private double _rRadius;
        private int _stacking = 1;
        private double _qualityThreshold = 30;
        /// <summary>
        /// Range, Azimuth and Elevation all write into this one object, which is passed as the
        /// nominal sphere location.
        /// </summary>
        private AzElRange _location = new AzElRange();
        /// <summary>
        /// Holds the pending transaction id. It is reset to 0 once the matching result arrives; a
        /// negative value is a start error code.
        /// </summary>
        private int _tid;
        private IClrControllerMV300 _controller;

        public SphereFitAction() { }

        [TypeConverter(typeof(LinearConverter))]
        [Category("Location")]
        [Description("The range value")]
        public double Range
        {
            get { return (_location.Range); }
            set { _location.Range = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Location")]
        [Description("The nominal azimuth location of the sphere")]
        public double Azimuth
        {
            get { return (_location.Az); }
            set { _location.Az = value; }
        }

        [TypeConverter(typeof(AngleConverter))]
        [Category("Location")]
        [Description("The nominal elevation location of the sphere")]
        public double Elevation
        {
            get { return (_location.El); }
            set { _location.El = value; }
        }

        [TypeConverter(typeof(LinearConverter))]
        [Category("Parameters")]
        [Description("The known radius of the sphere")]
        public double Radius
        {
            get { return (_rRadius); }
            set { _rRadius = value; }
        }

        [Category("Parameters")]
        [Description("The stacking to use when measuring the sphere")]
        public int Stacking
        {
            get { return (_stacking); }
            set { _stacking = value; }
        }

        [Category("Parameters")]
        [Description("the quality threshold for the scan data measured to fit the sphere")]
        public double QualityThreshold
        {
            get { return (_qualityThreshold); }
            set { _qualityThreshold = value; }
        }

        [Category("Parameters")]
        [Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// Only field 1, the label, is read, and at least 2 fields are required (as for the surface action).
        /// </summary>
        public override bool SetParameters(string[] substrs)
        {
            if (substrs == null || substrs.Length < 2)
                return false;
            _sLabel = substrs[1];
            return true;
        }

	    /// <summary>
		/// Executes the specified controller.
		/// </summary>
		/// <param name="controller">The controller.</param>
		public override void Execute(IClrController controller)
		{
			// all ClrController6 actions are MV300 actions
		    _controller = controller as IClrControllerMV300;
		    if (_controller == null)
		        MError.Throw("InvalidArgument");
            // The handler is attached before the measurement starts and is detached again if the
            // start fails.
            _controller.OnMeasuredSphereFit += _controller_OnMeasuredSphereFit;
		    _tid = _controller.MeasureSphereFit(_location, _rRadius, _stacking, _qualityThreshold);
		    if (_tid < 0)
		    {
		        _controller.OnMeasuredSphereFit -= _controller_OnMeasuredSphereFit;
		        // The negative return value is the error code itself. The done event then carries
		        // an empty location and a radius of 0.
		        ClrError errCode = (ClrError)_tid;
                SphereActionData data = new SphereActionData(Label, new AzElRangeQuality(), 0, errCode, ErrorLookup.ErrorToString(errCode));
		        FireEventDone(data);
            }
		}

        void _controller_OnMeasuredSphereFit(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasureSphereFit> e)
        {
            // Results for other transactions are ignored, and the subscription stays in place for
            // them.
            if(_tid == e.TransID)
            {
                // Clearing the id and unsubscribing means one result produces one done event.
                _tid = 0;
                if(_controller != null)
                    _controller.OnMeasuredSphereFit -= _controller_OnMeasuredSphereFit;
                AzElRangeQuality location = new AzElRangeQuality();
                location.Az = e.Txn.Az1;
                location.El = e.Txn.El1;
                location.Range = e.Txn.Range1;
                location.Quality = e.Txn.Quality;
                // The location is filled from the transaction whatever the error code is. The
                // error code and text are passed through unchanged.
                ClrError err = e.Error.ErrorCode;
                string errMsg = e.Error.ErrorString;
                SphereActionData data = new SphereActionData(Label, location, e.Txn.Radius, err, errMsg);
                FireEventDone(data);
            }
        }
    }
}
