/*
 * Measures a point together with the surface normal there inside a square box centred on the
 * feature location. MeasureLegacy sends the controller the feature point and a direction one
 * thousandth of the unit normal away. It also sends the box size, stacking, point count and
 * quality threshold, and copies the returned point, normal and quality into a result.
 * CreateScanPath approximates the serpentine measurement as a zigzag of control points across the
 * box. The zigzag is placed in a frame built from the normal and converted to
 * azimuth/elevation/range. Box size, point count and the other scan settings live in the inherited
 * settings dictionary, while Stacking is held in a field.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
using AlbeNex.LR.Common;
using System.Linq;
using AlbeNex.LR.MathLib;


namespace AlbeNex.LR.GaugingEngine
{
    [TargetResultType(typeof(PVITargetResult))]
    [MeasuresFeaturesOfType(typeof(SurfaceNormalFeature), typeof(SurfacePointFeature))]
    [GEAPITarget("SVI")]
    class PVITarget : LibFelTargetT<SurfaceNormalFeature>
    {
        public PVITarget() : this(new SurfaceNormalFeature()) { }

        private int _stacking = 4;

        public PVITarget(SurfaceNormalFeature feature) : base(feature)
        {
        }

        /// <summary>
        /// The base constructor seeds the settings dictionary through InitFromLibFel, and CopyFrom
        /// then replaces it and Stacking with the source's values.
        /// </summary>
        public PVITarget(PVITarget from) : base(from.Feature)
        {
            CopyFrom(from);
        }

        /// <summary>
        /// The cast throws InvalidCastException when other is not a PVITarget.
        /// </summary>
        protected override void CopyFrom(Target<SurfaceNormalFeature> other)
        {
            base.CopyFrom(other);
            var p = (PVITarget)other;
            this.Stacking = p.Stacking;
        }

        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking { get { return _stacking; } set { ThrowIfFrozen(); _stacking = value; } }

        [LinearValue]
        [GEAPIMeasurementSetting("BoxDimension")]
        public double BoxDimension { get { return this.GetMeasurementSettingsValue<double>("BoxDimension"); } set { this.SetMeasurementSettingsValue("BoxDimension", value); } }
        [GEAPIMeasurementSetting("NumberOfScanLines")]
        public int NumberOfScanLines { get { return this.GetMeasurementSettingsValue<int>("NumberOfScanLines"); } set { this.SetMeasurementSettingsValue("NumberOfScanLines", value); } }
        [GEAPIMeasurementSetting("NumberOfPoints")]
        public int NumberOfPoints { get { return this.GetMeasurementSettingsValue<int>("NumberOfPoints"); } set { this.SetMeasurementSettingsValue("NumberOfPoints", value); } }
        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold { get { return this.GetMeasurementSettingsValue<double>("QualityThreshold"); } set { this.SetMeasurementSettingsValue("QualityThreshold", value); } }
        /// <summary>
        /// The setter stores the value as int, so the type check in SetMeasurementSettingsValue
        /// compares against int. The getter unboxes that int directly to the enum.
        /// </summary>
        [GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod { get { return this.GetMeasurementSettingsValue<EnhancedMeasurementMode>("IDCMethod"); } set { this.SetMeasurementSettingsValue("IDCMethod", (int)value); } }

        /// <summary>
        /// This method is not an override, so a call made through a
        /// LibFelTargetT&lt;SurfaceNormalFeature&gt; reference reaches the base method instead of
        /// this one.
        /// </summary>
        public TargetResult MeasureLegacy(AlbeNex.LR.Controller.IClrController controller, AlbeNex.LR.Comm.ILRLock lck)
        {
            PVITargetResult result = new PVITargetResult(null);
            result.Target = this;

            try
            {
                // the normal as defined by nominals is not where we want to measure, because we also want to do a surface scan to check our normal
                var origLoc = this.Feature.Location;
                var normal = this.Feature.Normal;
                var offset = normal.Unit() / 1000;

                // The point is shifted by one thousandth of the unit normal, which gives a second
                // point from which the direction in lvl is formed.
                var nomloc = origLoc + offset;

                var az = nomloc.ToAzElRangeInternal();
                var tc = this.Feature.Location;
                var nc = tc.ToAzElRangeInternal();
                var lvl = new Core.AzElRangeVector(nc, az);

                // Any exception from the controller is caught below and recorded through SetError
                // with its message, so this method returns a result instead of throwing.
                var r = controller.SynchronousCallWrapper.MeasurePVI(lvl,
                    this.BoxDimension,
                    this.Stacking,
                    this.NumberOfPoints,
                    this.QualityThreshold, null, lck);
                result.Location = new Point3D(r.Point);
                result.Normal = new Vector3D(r.Point2);
                result.Quality = r.Quality;
                result.SetSuccess();
            }
            catch (Exception e)
            {
                result.SetError(e.Message, true, true);
            }

            return result;
        }

        public override int[] MeasureAsync(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException().Log();
        }

        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            // a simple approximation to the serpentine path by which it is measured
            var sp = new ScanPath();

            // The square root of the point count sets the number of passes, with a minimum of 2.
            // For NumberOfPoints 9 and BoxDimension 0.01, n is 3 and the spacing is 0.01 / 3.
            int n = (int)Math.Sqrt(NumberOfPoints);
            if (n < 2)
            {
                n = 2;
            }
            int ncontrolpoints = n + 1;
            double spacing = BoxDimension / n;
            
            List<AsiPoint3D> pts = new List<AsiPoint3D>();

            var first = new AsiPoint3D(-BoxDimension / 2, BoxDimension / 2, 0);
            var second = new AsiPoint3D(-BoxDimension / 2, -BoxDimension / 2, 0);
            var v = new AsiVector3D(1, 0, 0);
            // Even-numbered points lie on the top edge and odd-numbered points on the bottom edge,
            // each shifted in x by spacing * i. With n 3 this gives 4 points with x = -0.005,
            // -0.00167, 0.00167 and 0.005, and y alternating +0.005 and -0.005.
            for (int i = 0; i < ncontrolpoints; i++)
            {
                if (i % 2 == 0)
                {
                    pts.Add(first + v * spacing * i);
                } else
                {
                    pts.Add(second + v * spacing * i);
                }
            }

            // The distance between the two edge points is the box dimension, so the spacing is
            // BoxDimension / (n + 1), which is 0.0025 in the example above.
            double point_sp = first.Distance(second) / (n + 1);

            var nvec = this.Feature.Normal.ToInternalVector().Unitize();
            // A near-zero normal cannot give a frame, so a direction built from the feature
            // location and the origin is used instead.
            if (nvec.Length() < 1e-8)
            {
                nvec = new AsiVector3D(this.Feature.Location.ToInternalPoint(), AsiPoint3D.Origin).Unitize();
            }
            // v1 and v2 are both perpendicular to the normal and are handed to SetTransform with
            // the feature location, so the local box coordinates are mapped into the plane through
            // the feature.
            var v1 = nvec.PerpendicularVector();
            var v2 = nvec.Cross(v1);
            var tfm = new AsiTransformationMatrix();
            tfm.SetTransform(this.Feature.Location.ToInternalPoint(), v1, v2);

            sp.AddSegment(pts.Select(x => new Point3D(tfm.Multiply(x)).ToAzElRange()));
            
            return new Tuple<ScanPath, PointSpacing>(sp, new PointSpacing(point_sp));
        }
    }
}
