/*
 * Runs one edge search on the first input vector by building an edge-search action and configuring
 * it from this target's settings. The action's two points are the vector's start point and a point
 * offset from it by ClearanceZone. BeginExecute triages those points, hooks esa_OnActionComplete
 * and starts the action. The completion handler sends the measured point as progress on success
 * and finishes through EndMeasEdge. Start-up errors skip the action and go straight to
 * EndMeasEdge.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Controller.Properties;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller
{
    class EdgeSearchTarget : ITarget
    {
        public event EventHandler<TargetStatusEventArgs> OnTargetStatus;
        public event EventHandler<TargetOutputGeometry> OnTargetProgress;
        public event EventHandler<TargetOutputGeometry> OnTargetFinished;


        
        private static EdgeSearchDescriptor s_desc;
        public ITargetDescriptor TargetDescriptor
        {
            get
            {
                if (s_desc == null)
                    s_desc = new EdgeSearchDescriptor();
                return s_desc;
            }
        }

        // defining these inside class itself prevents accidental mis-match with caller
        // caller should use property to retrieve the current value.
        private double _rTolerance = 0.00025d;
        private double _rClearanceZone = 0.005d;
        private Int32 _nStacking = 4; //Default to using 4 edge searches.
        private Int32 _nMaxIterations = 2;
        private InputGeometryVectorGroup _inputPoints;
        internal const double DEFAULT_TOLERANCE = 0.0254d; // mm * 0.001
        internal const double DEFAULT_CLEARANCEZONE = 0.000762d; // mm * 0.001
        internal const int DEFAULT_STACKING = 4;
        internal const int DEFAULT_MAXITERATIONS = 20;

        private IClrController _controller;
        private bool _bExecuting;

        public void BeginExecute(IClrController controller)
        {
            IEdgeSearchAction esa = null;
            try
            {
                // The action comes from the controller's factory by name. If the result is not an
                // IEdgeSearchAction, esa is null and the first property set throws, which is
                // reported through the general catch.
                esa = controller.ActionFactory.Create("EdgeSearchAction") as IEdgeSearchAction;

                if (_inputPoints == null || _inputPoints.Vectors.Count == 0)
                    throw new Exception(Resources.InvalidInput);

                _controller = controller;
                // Only the first vector is used; any further vectors are ignored.
                AzElRangeVector azelrv = _inputPoints.Vectors[0];


                esa.OnActionComplete += new EventHandler<ActionDataEventArgs>(esa_OnActionComplete);
                AsiPoint3D p0 = azelrv.Point.ToAsiPoint3D();
                // The direction is built from Point2 and Point, made unit length, and scaled by
                // ClearanceZone. With the default 0.005, p1 lies 0.005 from p0 along that
                // direction.
                AsiVector3D v = new AsiVector3D(azelrv.Point2.ToAsiPoint3D(), p0);
                v.UnitizeThis();
                AzElRange p1 = new AzElRange(p0 + (v * _rClearanceZone));

                esa.Azimuth1 = azelrv.Point.Az;
                esa.Elevation1 = azelrv.Point.El;
                esa.Range1 = azelrv.Point.Range;
                esa.Azimuth2 = p1.Az;
                esa.Elevation2 = p1.El;
                esa.Range2 = p1.Range;
                esa.ClearanceZone = _rClearanceZone;
                esa.MaxIter = _nMaxIterations;
                esa.Tolerance = _rTolerance;
                esa.Stacking = _nStacking;

                if (controller != null)
                {
                    List<AzElRange> azelrList = new List<AzElRange>() 
                    { 
                        new AzElRange(esa.Azimuth1, esa.Elevation1, esa.Range1), 
                        new AzElRange(esa.Azimuth2, esa.Elevation2, esa.Range2) 
                    };
                    // Both action points are checked before _bExecuting is set. A failed check is
                    // reported as InvalidArgument and nothing is sent to the controller.
                    TriageParameters triageParams = new TriageParameters(controller, TargetType.EdgeSearch, TriageParameters.CheckAll, azelrList, null);
                    if (!triageParams.IsGood)
                        throw new ArgumentException(Resources.InvalidParameterInput);
                }
                _bExecuting = true;
                esa.Execute(controller);
            }
            catch (ArgumentException ae)
            {
                // The handler is detached so that a failed start leaves no subscription on the
                // action.
                if (esa != null) //In case the exception was thrown within action factory.
                    esa.OnActionComplete -= new EventHandler<ActionDataEventArgs>(esa_OnActionComplete);

                EndMeasEdge((int)ClrError.InvalidArgument, ae.Message);
            }
            catch(Exception ex)
            {
                if (esa != null) //In case the exception was thrown within action factory.
                    esa.OnActionComplete -= new EventHandler<ActionDataEventArgs>(esa_OnActionComplete);

                // Errors other than argument errors are reported with code −1 and the exception's
                // message.
                EndMeasEdge(-1, ex.Message);
            }
        }

        private void esa_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            var esa = sender as IEdgeSearchAction;
            // Detaching first means each action reports to this target only once.
            esa.OnActionComplete -= new EventHandler<ActionDataEventArgs>(esa_OnActionComplete);
            _bExecuting = false;
            PointActionData results = e.Data as PointActionData;

            if (results.ErrorCode == ClrError.NoError)
                SendProgressData(new PointOutputGeometry() { Points = { new AzElRangeQuality(new AzElRange(new AsiPoint3D(results.X, results.Y, results.Z)), results.Quality) }, });

            EndMeasEdge(results.ErrorCode == ClrError.NoError ? 0 : (int)results.ErrorCode, null);
        }

        private void EndMeasEdge(int n, string str)
        {
            if (OnTargetFinished != null)
            {
                var tog = new TargetOutputGeometry();
                // Both branches of the conditional give n, so Error is always n cast to ClrError.
                tog.Error = (ClrError)(n == 0 ? 0 : n);
                if (str == null)
                    tog.ErrorString = n == 0 ? ErrorLookup.ErrorToString(ClrError.NoError) : ErrorLookup.ErrorToString((ClrError)n);
                else
                    tog.ErrorString = str;
                OnTargetFinished(this, tog);
            }
            _bExecuting = false;
        }


        public bool IsExecuting { get { return _bExecuting; } }

        public void CancelExecution()
        {
            if (!_bExecuting)
                return;

            // Only asks the controller to stop. No finished event is raised here, and _bExecuting
            // stays true until esa_OnActionComplete or EndMeasEdge clears it.
            _controller.StopAll();
        }

        public void Reset()
        {
            if (_bExecuting)
                throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

            foreach (var setting in TargetDescriptor.Settings)
                SetSettingValue(setting.Name, setting.DefaultValue);
        }

        public TargetInputGeometry InputGeometry
        {
            get { return _inputPoints;}
            set
            {
                if (_bExecuting)
                    throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

                if (value != null)
                {
                    if (!typeof(InputGeometryVectorGroup).IsAssignableFrom(value.GetType()))
                        throw new Exception(Resources.InvalidInputGeometryTypeGeneral);
                    else
                        _inputPoints = value as InputGeometryVectorGroup;
                }
                else
                    _inputPoints = null;
            }
        }


        public void SetSettingValue(string strName, object value)
        {
            if (_bExecuting)
                throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

            switch (strName)
            {
                case "Tolerance": 
                    // Casts are unchecked for range. A boxed value of the wrong type, such as an
                    // int for "Tolerance", throws InvalidCastException instead of the resource
                    // message.
                    _rTolerance = (double)value; break;
                case "ClearanceZone":
                    _rClearanceZone = (double)value; break;
                case "Stacking":
                    _nStacking = (Int32)value; break;
                case "MaxIterations":
                    _nMaxIterations = (Int32)value; break;
                default: 
                    throw new Exception(Resources.UnknownProperty);
            }
        }

        public object GetSettingValue(string strName)
        {
            switch (strName)
            {
                case "Tolerance": return _rTolerance;
                case "ClearanceZone": return _rClearanceZone;
                case "Stacking": return _nStacking;
                case "MaxIterations": return _nMaxIterations;
                default: throw new Exception(Resources.UnknownProperty);
            }
        }


        private void SendStatus(string str)
        {
            if (OnTargetStatus != null)
                OnTargetStatus(this, new TargetStatusEventArgs(str));
        }

        private void SendFinished(VectorOutputGeometry vod)
        {
            if (OnTargetFinished != null)
                OnTargetFinished(this, vod);
        }

        private void SendProgressData(TargetOutputGeometry tog)
        {
            if (OnTargetProgress != null)
                OnTargetProgress(this, tog);
        }
    }
}
