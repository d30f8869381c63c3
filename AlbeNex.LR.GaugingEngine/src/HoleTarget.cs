/*
 * Describes how a laser radar measures a circular hole feature, either by running a controller
 * action directly or by generating a scan path. Most settings are read and written through a keyed
 * measurement-settings store, while Stacking lives in a field that copying must carry over by
 * hand. MeasureLegacy builds a RobustHoleAction from the feature's location, normal and radius
 * plus the settings, runs it, and blocks on an event that the completion handler signals with the
 * returned data. CreateScanPath instead lays out straight scan lines through the hole centre, in
 * the plane normal to the hole, and returns them with the configured point spacing.
 */
using System;
using System.Linq;
using System.Threading;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.Controller;
using AlbeNex.LR.API;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AzElRange = AlbeNex.LR.API.AzElRange;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// The attributes bind this target to HoleFeature, to HoleTargetResult for its results, and to
    /// the name "Hole" in the gauging API.
    /// </summary>
    [MeasuresFeaturesOfType(typeof(HoleFeature))]
    [TargetResultType(typeof(HoleTargetResult))]
    [GEAPITarget("Hole")]
    class HoleTarget : LibFelTargetT<HoleFeature>
                        , IMeasurementTarget
    {   // these measure settings are overloaded/mapped to IMeasurementTarget
        // allowing the Hole Action settings to be configured via the measurement settings tab
        
        public HoleTarget()
            : this(new HoleFeature())
        {}

        public HoleTarget(HoleFeature holeFeature)
            : base(holeFeature)
        {}
        public HoleTarget(HoleTarget from)
            : base(from.Feature)
        {
            CopyFrom(from);
        }
        /// <summary>
        /// Refuses changes once the target is frozen, lets the base copy its state, then copies
        /// Stacking, which the base copy does not reach because it is a plain field rather than a
        /// stored setting. The cast throws if other is not a HoleTarget.
        /// </summary>
        protected override void CopyFrom(Target<HoleFeature> other)
        {
            ThrowIfFrozen();

            base.CopyFrom(other);

            var t = (HoleTarget)other;
            Stacking = t.Stacking;
        }

        // map linear values
        [LinearValue]
        [GEAPIMeasurementSetting("ClearanceZone")]
        public double ClearanceZone 
        { 
            // Stored under the key "ClearanceZone". CreateScanPath uses it to extend every scan
            // line past the rim, and to decide whether each line is split in two.
            get { return GetMeasurementSettingsValue<double>("ClearanceZone"); }
            set { SetMeasurementSettingsValue<double>("ClearanceZone", value); }
        }
        [GEAPIMeasurementSetting("NumScanLines")]
        public int ScanLines
        {
            // Stored under "NumScanLines". CreateScanPath spreads this many lines over a half
            // turn, and MeasureLegacy passes it to the hole action unchanged.
            get { return GetMeasurementSettingsValue<int>("NumScanLines"); }
            set { SetMeasurementSettingsValue<int>("NumScanLines", value); }
        }

        /// <summary>
        /// Defaults to 4 and is kept outside the settings store, so CopyFrom must copy it
        /// explicitly. The setter is blocked once the target is frozen.
        /// </summary>
        int _stacking = 4;
        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking 
        {
            get { return _stacking; }
            set { ThrowIfFrozen(); _stacking = value;}
        }

        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing
        {
            // The stored key is "PointSpacing", not the API name "ScanPointSpacing".
            // CreateScanPath wraps this value in the PointSpacing it returns.
            get { return GetMeasurementSettingsValue<double>("PointSpacing"); }
            set { SetMeasurementSettingsValue<double>("PointSpacing", value); }
        }


        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold
        { 
            // Stored under "QualityThreshold", which differs from the API-facing name.
            get { return GetMeasurementSettingsValue<double>("QualityThreshold"); }
            set { SetMeasurementSettingsValue<double>("QualityThreshold", value); }
        }
        [GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod
        {
            get { return GetMeasurementSettingsValue<EnhancedMeasurementMode>("IDCMethod"); }
            // The mode is stored as its int value and read back as the enum type.
            set { SetMeasurementSettingsValue<int>("IDCMethod", (int)value); }
        }
        [LinearValue]
        [GEAPIMeasurementSetting("ChamferDepth")]
        public double ChamferDepth
        {
            get { return GetMeasurementSettingsValue<double>("ChamferDepth"); }
            set { SetMeasurementSettingsValue<double>("ChamferDepth", value); }
        }
        [GEAPIMeasurementSetting("ChamferAngle")]
        public double ChamferAngle
        {
            get { return GetMeasurementSettingsValue<double>("ChamferAngle"); }
            set { SetMeasurementSettingsValue<double>("ChamferAngle", value); }
        }

        public override int[] MeasureAsync(AlbeNex.LR.Controller.IClrController controller, AlbeNex.LR.Comm.ILRLock lck)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Runs one hole measurement synchronously and converts the action's reply into a
        /// HoleTargetResult. Any failure, including the timeout, is recorded through SetError
        /// instead of being thrown.
        /// </summary>
        public TargetResult MeasureLegacy(AlbeNex.LR.Controller.IClrController controller, ILRLock lck)
        {
            var res = new HoleTargetResult();
            res.Target = this;
            IRobustHoleAction holeAction = null;
            // Clearing the previous answer and resetting the event before the action starts keeps
            // a signal left over from an earlier run from releasing the wait early.
            _measureLegacyAnswer = null;
            _measureLegacyFinishedEvent.Reset();
            try
            {
                // -parameter setup
                holeAction = (IRobustHoleAction)controller.ActionFactory.Create("RobustHoleAction");
                holeAction.X = this.Feature.Location.X;
                holeAction.Y = this.Feature.Location.Y;
                holeAction.Z = this.Feature.Location.Z;

                holeAction.I = this.Feature.Normal.I;
                holeAction.J = this.Feature.Normal.J;
                holeAction.K = this.Feature.Normal.K;

                holeAction.Radius = this.Feature.Radius;
                holeAction.ClearanceZone = this.ClearanceZone;
                holeAction.ScanLines = this.ScanLines;
                holeAction.Stacking = Stacking;
                holeAction.PointSpacing = PointSpacing;
                holeAction.ScanQualityThreshold = ScanQualityThreshold;

                // The handler is attached before Execute so that a completion raised at once is
                // not missed. It is detached again after the try block, whether or not the
                // measurement succeeded.
                holeAction.OnActionComplete += Hole_OnActionComplete;

                holeAction.Execute(controller);

                // Waits at most 10000 ms. When that expires, all controller motion is stopped, and
                // the TimeoutException is caught below and recorded as the result error.
                if (!_measureLegacyFinishedEvent.WaitOne(10000))
                {
                    // Error out
                    //if stopped the robotic action will return anyway.
                    controller.StopAll();
                    throw new TimeoutException();
                }

                // The reply's coordinates are stored below even when the error code is not
                // NoError.
                if (_measureLegacyAnswer.ErrorCode == ClrError.NoError)
                {
                    res.SetSuccess();
                }
                else
                {
                    res.SetError(_measureLegacyAnswer.ErrorString);
                }

                // store values
                res.Location = new Point3D(new AzElRange(_measureLegacyAnswer.Azimuth, _measureLegacyAnswer.Elevation, _measureLegacyAnswer.Range));
                
                // The reply carries two points: the first becomes the location, and the vector to
                // the second gives the radius (its length) and the normal (its direction). Points
                // 3 apart along +Z, for example, give radius 3 and normal (0,0,1).
                Point3D secondPoint = new Point3D(new AzElRange(_measureLegacyAnswer.Azimuth2, _measureLegacyAnswer.Elevation2, _measureLegacyAnswer.Range2));
                res.Normal = (Vector3D)(secondPoint - res.Location);
                res.Radius = res.Normal.Norm();
                res.Normal = res.Normal.Unit();
            }
            catch (Exception ex)
            {
                res.SetError(ex.Message);
            }

            if (holeAction != null)
            {
                holeAction.OnActionComplete -= Hole_OnActionComplete;
            }
            // Cleared so the reply is not held after the call returns.
            _measureLegacyAnswer = null;

            return res;
        }

        /// <summary>
        /// Raised by the action when it finishes. It stores the data if it is LineActionData
        /// (otherwise null) and releases the wait in MeasureLegacy.
        /// </summary>
        void Hole_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            _measureLegacyAnswer = e.Data as LineActionData;
            _measureLegacyFinishedEvent.Set();
        }
        AutoResetEvent _measureLegacyFinishedEvent = new AutoResetEvent(false);
        LineActionData _measureLegacyAnswer;

        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            //Generate Scan Paths lines
            ScanPath path = new ScanPath();


            // The scan plane is perpendicular to the hole normal. If the normalized normal has
            // near-zero length, the axis comes instead from the vector between the feature
            // location and the origin.
            AsiVector3D pivotAxis = Feature.Normal.ToInternalVector().Unitize();
            if (pivotAxis.Length() < 1e-8)
            {
                pivotAxis = new AsiVector3D(Feature.Location.ToInternalPoint(), AsiPoint3D.Origin).Unitize();
            }
            // startDir and orthoStartDir are two perpendicular directions in that plane. The
            // transform maps local (x, y, 0) points into global coordinates centred on the feature
            // location.
            AsiVector3D startDir = pivotAxis.PerpendicularVector();
            AsiVector3D orthoStartDir = pivotAxis.Cross(startDir);
            AsiTransformationMatrix transform = new AsiTransformationMatrix();
            transform.SetTransform(Feature.Location.ToInternalPoint(), startDir, orthoStartDir);

            // Each line is a full diameter, so ScanLines lines spread over π radians cover every
            // direction. With 4 lines the step is 45°, giving lines at 0°, 45°, 90° and 135°.
            double stepSize = Math.PI / ScanLines; // 360 degree twice (the 180 degree scans the same as the first 180)

            // Every line reaches ClearanceZone beyond the rim. For radius 10 and clearance 2, the
            // line ends lie 12 from the centre.
            double radius = Feature.Radius + ClearanceZone + 0;//for when over measuring

            for (int i = 0; i < ScanLines; ++i)
            {
                double flipMultiplier = (i % 2 == 0) ? 1 : -1;
                var xComp = Math.Cos(i * stepSize) * radius;
                var yComp = Math.Sin(i * stepSize) * radius;

                // When the hole radius does not exceed the clearance zone, one segment crosses the
                // whole diameter through the centre.
                if (Feature.Radius <= ClearanceZone)
                {
                    // single scan per line when holes are small compared to clearance zone
                    AsiPoint3D lineStart = new AsiPoint3D(xComp*flipMultiplier, yComp * flipMultiplier, 0.0);
                    AsiPoint3D lineStartGlobal = transform.Multiply(lineStart);

                    AsiPoint3D lineEnd = new AsiPoint3D(-xComp * flipMultiplier, -yComp * flipMultiplier, 0.0);
                    AsiPoint3D lineEndGlobal = transform.Multiply(lineEnd);

                    Point3D startGlobal = new Point3D(lineStartGlobal);
                    Point3D endGlobal = new Point3D(lineEndGlobal);
                    path.AddSegment(startGlobal.ToAzElRange(), endGlobal.ToAzElRange());
                }
                else
                {
                    // two scans per line to avoid the rim of the hole
                    double chordOffsetRadius = Feature.Radius - ClearanceZone;//for when overmeasuring
                    var chordOffsetXComp = Math.Cos(i * stepSize) * chordOffsetRadius;
                    var chordOffsetYComp = Math.Sin(i * stepSize) * chordOffsetRadius;

                    AsiPoint3D lineStart = new AsiPoint3D(xComp * flipMultiplier, yComp * flipMultiplier, 0.0);
                    AsiPoint3D lineStartGlobal = transform.Multiply(lineStart);

                    AsiPoint3D chordOffsetStart = new AsiPoint3D(chordOffsetXComp * flipMultiplier, chordOffsetYComp * flipMultiplier, 0.0);
                    AsiPoint3D chordOffsetStartGlobal = transform.Multiply(chordOffsetStart);

                    AsiPoint3D lineEnd = new AsiPoint3D(-xComp * flipMultiplier, -yComp * flipMultiplier, 0.0);
                    AsiPoint3D lineEndGlobal = transform.Multiply(lineEnd);

                    AsiPoint3D chordOffsetEnd = new AsiPoint3D(-chordOffsetXComp * flipMultiplier, -chordOffsetYComp * flipMultiplier, 0.0);
                    AsiPoint3D chordOffsetEndGlobal = transform.Multiply(chordOffsetEnd);

                    Point3D startGlobal = new Point3D(lineStartGlobal);
                    Point3D chordOffsetStartGlobalApi = new Point3D(chordOffsetStartGlobal);
                    Point3D endGlobal = new Point3D(lineEndGlobal);
                    Point3D chordOffsetEndGlobalApi = new Point3D(chordOffsetEndGlobal);

                    // Segments are added in travel order, so the second one begins on the far side
                    // of the hole.
                    path.AddSegment(startGlobal.ToAzElRange(), chordOffsetStartGlobalApi.ToAzElRange());
                    path.AddSegment(chordOffsetEndGlobalApi.ToAzElRange(), endGlobal.ToAzElRange());
                }
            }

            return new Tuple<ScanPath, PointSpacing>(path, new PointSpacing(PointSpacing));
        }
    }
}
