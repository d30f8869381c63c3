/*
 * Measures a hole by setting up a robust-hole action from the input geometry and the tuning
 * settings, running it on a controller, and turning its completion data into output events.
 * BeginExecute checks the input, copies position, direction, radius and every tuning field onto
 * the action, triages the nominal position, sets the executing flag and starts the action.
 * rha_OnActionComplete then emits circle, center-point and/or vector progress outputs when the
 * result passes the quality threshold, and EndMeasHole raises the finished event with an error
 * code and message. While the executing flag is set, settings, input geometry and Reset are
 * refused, and CancelExecution acts only then.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Common;

using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Controller.Utilities;
using AlbeNex.LR.Controller.Properties;

namespace AlbeNex.LR.Controller
{
    internal class HoleTarget : ITarget
    {
        /// <summary>
        /// Shared by all instances: created on the first read of TargetDescriptor and reused
        /// afterwards.
        /// </summary>
        private static HoleTargetDescriptor s_desc;

        //Properties
        double _rDiameter = 0.0254;
        /// <summary>
        /// Diameter is used only for point and vector input, where the action gets half of it as
        /// radius (0.0254 gives 0.0127); circle input brings its own radius.
        /// </summary>
        double _rClearanceZone = 0.005;
        int _nScanLines = 9;
        int _nStacking = 4;
        double _rPointSpacing = 0.0001;
        double _rScanQualityThreshold = 30;
        int _sphereIterations = 100;
        int _minimumPlaneFitPoints = 100;
        double _allowedDeviationFromFitPlane = 0.00025;
        double _convergenceThreshold = 1E-8;
        double _nbSigmaCircleFitRejection = 3;
        /// <summary>
        /// 15 degrees, in radians.
        /// </summary>
        double _angleToNominalRejection = (Math.PI / 12);
        double _radiusFactor = 0.5;
        int _pointsInThreshold = 10;
        /// <summary>
        /// A successful result whose quality is below this value (default 77) is turned into error
        /// -1, and no progress output is sent for it.
        /// </summary>
        double _holeQuality = 77;
        double _rChamferEdge;
        /// <summary>
        /// Each of these three flags that is true emits its own progress event on success; by
        /// default only the circle is sent.
        /// </summary>
        bool _circle = true;
        bool _centerPoint;
        bool _vector;

        bool _enableShiftFilter = true;
        /// <summary>
        /// 90 degrees, in radians.
        /// </summary>
        double _shiftWallThreshold = Math.PI / 2;
        double _wallWeightFactor = 0.1;
        int _wallShiftCount = 10;
        double _nonWallWeightFactor = 1.0;
        int _nonWallShiftCount = 1;
        double _penetration;

        //Member Variables
        private IClrController _controller;
        /// <summary>
        /// Set just before the action starts; cleared by the completion handler and by EndMeasHole,
        /// so setup failures never leave it set.
        /// </summary>
        private bool _bExecuting;

        /// <summary>
        /// Holds a point, vector or circle input, or null; the InputGeometry setter refuses every
        /// other type.
        /// </summary>
        private TargetInputGeometry _input;

        #region ITarget Members
        public ITargetDescriptor TargetDescriptor
        {
            get
            {
                if (s_desc == null)
                {
                    s_desc = new HoleTargetDescriptor();
                }

                return s_desc;
            }
        }

        public event EventHandler<TargetStatusEventArgs> OnTargetStatus;

        public void BeginExecute(IClrController controller)
        {
            // Created before the try block so that both catch blocks can detach the completion
            // handler from it.
            IRobustHoleAction rha = controller.ActionFactory.Create("RobustHoleAction") as IRobustHoleAction;

            try
            {
                // A null input fails all three type tests, so it is also rejected here and
                // reported as error -1 through the general catch.
                if (!(_input is InputGeometryPoint || _input is InputGeometryVector || _input is InputGeometryCircle))
                {
                    //Error:
                    throw new Exception(Resources.InvalidInput);
                }

                // Kept so that CancelExecution can later call StopAll on the same controller.
                _controller = controller;
                // Subscribed before Execute so that completion cannot be missed; the catch blocks
                // remove it again, and removing a new delegate instance works because delegates
                // compare by target and method.
                rha.OnActionComplete += new EventHandler<ActionDataEventArgs>(rha_OnActionComplete);

                if (_input is InputGeometryPoint)
                {
                    AsiPoint3D pt = (_input as InputGeometryPoint).Point.ToAsiPoint3D();

                    rha.X = pt.X;
                    rha.Y = pt.Y;
                    rha.Z = pt.Z;

                    // A point has no normal, so the nominal direction is the unit vector from a
                    // default-constructed AsiPoint3D to the point.
                    AsiUnitVector3D nom_vec = new AsiUnitVector3D(new AsiPoint3D(), pt);
                    rha.I = nom_vec.I;
                    rha.J = nom_vec.J;
                    rha.K = nom_vec.K;

                    rha.Radius = _rDiameter / 2;
                    // Only point input turns on MeasurePlane; vector and circle inputs leave it at
                    // the action's own default.
                    rha.MeasurePlane = true;
                }
                else if (_input is InputGeometryVector)
                {
                    InputGeometryVector vec_data = _input as InputGeometryVector;

                    rha.X = vec_data.Vector.XYZ.X;
                    rha.Y = vec_data.Vector.XYZ.Y;
                    rha.Z = vec_data.Vector.XYZ.Z;
                    rha.I = vec_data.Vector.IJK.I;
                    rha.J = vec_data.Vector.IJK.J;
                    rha.K = vec_data.Vector.IJK.K;

                    rha.Radius = _rDiameter / 2;
                }
                else if(_input != null)
                {
                    // The circle's own radius is used, so the Diameter setting has no effect on
                    // circle input.
                    InputGeometryCircle circle = _input as InputGeometryCircle;

                    rha.X = circle.Vector.XYZ.X;
                    rha.Y = circle.Vector.XYZ.Y;
                    rha.Z = circle.Vector.XYZ.Z;
                    rha.I = circle.Vector.IJK.I;
                    rha.J = circle.Vector.IJK.J;
                    rha.K = circle.Vector.IJK.K;
                    rha.Radius = circle.Radius;
                }

                // The tuning settings are copied for every input type, after the geometry-specific
                // fields.
                rha.Stacking = _nStacking;
                rha.ScanLines = _nScanLines;
                rha.PointSpacing = _rPointSpacing;
                rha.ClearanceZone = _rClearanceZone;
                rha.Stacking = _nStacking;
                rha.ScanQualityThreshold = _rScanQualityThreshold;
                rha.ChamferEdge = _rChamferEdge;
                rha.SphereIterations = _sphereIterations;
                rha.MinimumPlaneFitPoints = _minimumPlaneFitPoints;
                rha.AllowedDeviationFromFitPlane = _allowedDeviationFromFitPlane;
                rha.ConvergenceThreshold = _convergenceThreshold;
                rha.NbSigmaCircleFitRejection = _nbSigmaCircleFitRejection;
                rha.AngleToNominalRejection = _angleToNominalRejection;
                rha.RadiusFactor = _radiusFactor;
                rha.PointsInThreshold = _pointsInThreshold;
                rha.EnableShiftFilter = _enableShiftFilter;
                rha.ShiftWallThreshold = _shiftWallThreshold;
                rha.WallWeightFactor = _wallWeightFactor;
                rha.WallShiftCount = _wallShiftCount;
                rha.NonWallWeightFactor = _nonWallWeightFactor;
                rha.NonWallShiftCount = _nonWallShiftCount;

                rha.Penetration = _penetration;


                //triage
                if (controller != null)
                {
                    // Triage checks a single position, the nominal XYZ just written to the action,
                    // against every check in TriageParameters.CheckAll.
                    List<AzElRange> points = new List<AzElRange>();

                    points.Add(new AzElRange(new AsiPoint3D(rha.X, rha.Y, rha.Z)));

                    TriageParameters tp = new TriageParameters(controller, TargetType.Hole,
                       TriageParameters.CheckAll, points, null);

                    if (!tp.IsGood)
                    {
                        // ArgumentException is caught below and reported as error -10008 with this
                        // message.
                        throw new System.ArgumentException(Resources.InvalidParameterInput);
                    }
                }

                // Reached only after all checks pass.
                _bExecuting = true;
                rha.Execute(controller);
            }
            catch (System.ArgumentException e)
            {
                rha.OnActionComplete -= new EventHandler<ActionDataEventArgs>(rha_OnActionComplete);
                // Triage and other argument failures keep their own message text.
                EndMeasHole(-10008, e.Message);
            }
            catch (Exception)
            {
                rha.OnActionComplete -= new EventHandler<ActionDataEventArgs>(rha_OnActionComplete);

                // Any other setup failure, including invalid input, is reported as -1 with the
                // INVALIDARG text, and the exception's message is dropped.
                int error = -1;
                string unknownString = Resources.INVALIDARG;
                EndMeasHole(error, unknownString);
            }
        }

        /// <summary>
        /// Runs once per execution: it detaches itself and clears the flag before building outputs,
        /// then always ends with EndMeasHole.
        /// </summary>
        void rha_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            (sender as IRobustHoleAction).OnActionComplete -= new EventHandler<ActionDataEventArgs>(rha_OnActionComplete);

            _bExecuting = false;
            LineActionData data = e.Data as LineActionData;

            // Outputs are sent only for an OK result whose quality reaches the threshold; a
            // quality equal to the threshold passes.
            if (data.ErrorCode == ClrError.ASI_OK && data.Quality >= _holeQuality)
            {

                if (_circle)
                {
                    CircleOutputGeometry hole_data = new CircleOutputGeometry();

                    AsiPoint3D pt = new AsiPoint3D(data.X, data.Y, data.Z);
                    AsiPoint3D second_pt = new AsiPoint3D(data.X2, data.Y2, data.Z2);

                    // The second point lies on the circle, so the distance from the center gives
                    // the radius: center (0,0,0) and second point (0,0.0127,0) give 0.0127. The
                    // same vector is passed as the circle's direction.
                    AsiVector3D vec = new AsiVector3D(pt, second_pt);
                    hole_data.Radius = vec.Length();

                    hole_data.Vector = new AzElRangeVectorQuality(pt, vec, data.Quality);

                    SendProgressData(hole_data);
                }

                if (_centerPoint)
                {
                    SinglePointOutputGeometry point_data = new SinglePointOutputGeometry();

                    AsiPoint3D pt = new AsiPoint3D(data.X, data.Y, data.Z);

                    point_data.Point = new AzElRangeQuality(new AzElRange(pt), data.Quality);

                    SendProgressData(point_data);
                }

                if (_vector)
                {
                    SingleVectorOutputGeometry vector_data = new SingleVectorOutputGeometry();

                    AsiPoint3D pt = new AsiPoint3D(data.X, data.Y, data.Z);
                    AsiPoint3D second_pt = new AsiPoint3D(data.X2, data.Y2, data.Z2);

                    // The vector output carries the center and the unnormalized
                    // center-to-second-point vector, as in the circle output.
                    AsiVector3D vec = new AsiVector3D(pt, second_pt);

                    vector_data.Vector = new AzElRangeVectorQuality(pt, vec, data.Quality);
                    SendProgressData(vector_data);
                }
            }

            // An OK result maps to 0; any other code is passed on as its integer value.
            int error = data.ErrorCode == ClrError.ASI_OK ? 0 : (int)data.ErrorCode;


            // Only a failed result with a non-empty message keeps it; null makes EndMeasHole look
            // up the text for the code.
            string str = (data.ErrorCode != ClrError.ASI_OK && data.ErrorString != null && data.ErrorString.Length > 0)
                ? data.ErrorString : null;

            // Quality failure overrides the OK code: with quality 70 and threshold 77 the result
            // ends as -1 with the quality message, after no progress output was sent.
            if (data.ErrorCode == ClrError.ASI_OK && data.Quality < _holeQuality)
            {
                error = -1;
                str = Resources.HoleFailedQuality;
            }

            EndMeasHole(error, str);

        }

        public event EventHandler<TargetOutputGeometry> OnTargetProgress;
        public event EventHandler<TargetOutputGeometry> OnTargetFinished;

        /// <summary>
        /// Raises the finished event with the error code and text, then clears the executing flag
        /// even when nobody listens.
        /// </summary>
        private void EndMeasHole(int n, string str)
        {
            if (OnTargetFinished != null)
            {
                TargetOutputGeometry tpd = new TargetOutputGeometry();

                // A code of 0 becomes the enum's zero value; any other integer is cast to ClrError
                // unchanged, such as -10008.
                tpd.Error = n != 0 ? (ClrError)n : 0;

                if (str == null)
                {
                    // With no text given, the message comes from ErrorLookup for the code, or for
                    // ASI_OK when the code is 0.
                    tpd.ErrorString = n == 0 ? ErrorLookup.ErrorToString(ClrError.ASI_OK) : ErrorLookup.ErrorToString((ClrError)n);
                }
                else
                {
                    tpd.ErrorString = str;
                }

                OnTargetFinished(this, tpd);
            }

            _bExecuting = false;
        }

        public bool IsExecuting
        {
            get { return _bExecuting; }
        }

        /// <summary>
        /// Does nothing unless a measurement is running; otherwise it stops all activity on the
        /// controller saved by BeginExecute.
        /// </summary>
        public void CancelExecution()
        {
            if (!_bExecuting)
            {
                return;
            }

            _controller.StopAll();
        }

        /// <summary>
        /// Restores each descriptor default through SetSettingValue, so every descriptor setting
        /// name must match a case there or UnknownProperty is thrown partway through.
        /// </summary>
        public void Reset()
        {
            if (_bExecuting)
            {
                throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

            }

            foreach (SettingDescriptor sd in TargetDescriptor.Settings)
            {
                this.SetSettingValue(sd.Name, sd.DefaultValue);
            }
        }

        public TargetInputGeometry InputGeometry
        {
            get { return _input; }
            // Input may not change while the action runs, because the completion handler and
            // outputs belong to the running measurement.
            set
            {
                if (_bExecuting)
                {
                    throw new Exception(Resources.CannotChangePropertiesWhileExecuting);

                }

                if (value != null)
                {
                    if (!(value is InputGeometryPoint || value is InputGeometryVector || value is InputGeometryCircle))
                    {
                        throw new Exception(Resources.InvalidInput);
                    }

                    _input = value;
                }
                else
                {
                    _input = null;
                }

            }
        }

        /// <summary>
        /// Values are unboxed with direct casts, so the boxed type must match exactly: passing int
        /// 9 for "Diameter" throws InvalidCastException, not a conversion.
        /// </summary>
        public void SetSettingValue(string strName, object value)
        {
            if (_bExecuting)
            {
                throw new Exception(Resources.CannotChangePropertiesWhileExecuting);
            }

            // Names are matched case-sensitively; an unknown name throws UnknownProperty.
            switch (strName)
            {
                case "Diameter":
                    _rDiameter = (double)value;
                    break;
                case "ClearanceZone":
                    _rClearanceZone = (double)value;
                    break;
                case "ScanLines":
                    _nScanLines = (int)value;
                    break;
                case "Stacking":
                    _nStacking = (int)value;
                    break;
                case "ScanQualityThreshold":
                    _rScanQualityThreshold = (double)value;
                    break;
                case "PointSpacing":
                    _rPointSpacing = (double)value;
                    break;
                case "Chamfer":
                    _rChamferEdge = (double)value;
                    break;
                case "SphereIterations":
                    _sphereIterations = (int)value;
                    break;
                case "MinimumPlaneFitPoints":
                    _minimumPlaneFitPoints = (int)value;
                    break;
                case "AllowedDeviationFromFitPlane":
                    _allowedDeviationFromFitPlane = (double)value;
                    break;
                case "ConvergenceThreshold":
                    _convergenceThreshold = (double)value;
                    break;
                case "NbSigmaCircleFitRejection":
                    _nbSigmaCircleFitRejection = (double)value;
                    break;
                case "AngleToNominalRejection":
                    _angleToNominalRejection = (double)value;
                    break;
                case "PointsInThreshold":
                    _pointsInThreshold = (int)value;
                    break;
                case "RadiusFactor":
                    _radiusFactor = (double)value;
                    break;
                case "HoleQualityThreshold":
                    _holeQuality = (double)value;
                    break;
                case "Circle":
                    _circle = (bool)value;
                    break;
                case "CenterPoint":
                    _centerPoint = (bool)value;
                    break;
                case "Vector":
                    _vector = (bool)value;
                    break;
                case "EnableShiftFilter":
                    _enableShiftFilter = (bool)value;
                    break;
                case "ShiftWallThreshold":
                    _shiftWallThreshold = (double)value;
                    break;
                case "WallWeightFactor":
                    _wallWeightFactor = (double)value;
                    break;
                case "WallShiftCount":
                    _wallShiftCount = (int)value;
                    break;
                case "NonWallWeightFactor":
                    _nonWallWeightFactor = (double)value;
                    break;
                case "NonWallShiftCount":
                    _nonWallShiftCount = (int)value;
                    break;
                case "Penetration":
                    _penetration = (double)value;
                    break;
                default:
                    throw new Exception(Resources.UnknownProperty);
            }

        }

        /// <summary>
        /// Unlike the setter, reading is allowed while executing; values come back boxed in their
        /// field types.
        /// </summary>
        public object GetSettingValue(string strName)
        {
            switch (strName)
            {
                case "Diameter":
                    return _rDiameter;
                case "ClearanceZone":
                    return _rClearanceZone;
                case "ScanLines":
                    return _nScanLines;
                case "Stacking":
                    return _nStacking;
                case "PointSpacing":
                    return _rPointSpacing;
                case "ScanQualityThreshold":
                    return _rScanQualityThreshold;
                case "Chamfer":
                    return _rChamferEdge;
                case "SphereIterations":
                    return _sphereIterations;
                case "MinimumPlaneFitPoints":
                    return _minimumPlaneFitPoints;
                case "AllowedDeviationFromFitPlane":
                    return _allowedDeviationFromFitPlane;
                case "ConvergenceThreshold":
                    return _convergenceThreshold;
                case "NbSigmaCircleFitRejection":
                    return _nbSigmaCircleFitRejection;
                case "AngleToNominalRejection":
                    return _angleToNominalRejection;
                case "PointsInThreshold":
                    return _pointsInThreshold;
                case "RadiusFactor":
                    return _radiusFactor;
                case "HoleQualityThreshold":
                    return _holeQuality;
                case "Circle":
                    return _circle;
                case "CenterPoint":
                    return _centerPoint;
                case "Vector":
                    return _vector;
                case "EnableShiftFilter":
                    return _enableShiftFilter;
                case "ShiftWallThreshold":
                    return _shiftWallThreshold;
                case "WallWeightFactor":
                    return _wallWeightFactor;
                case "WallShiftCount":
                    return _wallShiftCount;
                case "NonWallWeightFactor":
                    return _nonWallWeightFactor;
                case "NonWallShiftCount":
                    return _nonWallShiftCount;
                case "Penetration":
                    return _penetration;
                default:
                    throw new Exception(Resources.UnknownProperty);
            }
        }
        #endregion

        /// <summary>
        /// Raises the status event with the given text, only when a handler is attached.
        /// </summary>
        private void SendStatus(string str)
        {
            if (OnTargetStatus != null)
            {
                OnTargetStatus(this, new TargetStatusEventArgs(str));
            }
        }

        /// <summary>
        /// Raises one progress event per output geometry sent by the completion handler.
        /// </summary>
        private void SendProgressData(TargetOutputGeometry tog)
        {
            if (OnTargetProgress != null)
            {
                OnTargetProgress(this, tog);
            }
        }

        /// <summary>
        /// Raises the finished event with a point output as given, without the error code and text
        /// that EndMeasHole fills in.
        /// </summary>
        private void SendFinished(PointOutputGeometry pod)
        {
            if (OnTargetFinished != null)
            {
                OnTargetFinished(this, pod);
            }
        }
    }
}
