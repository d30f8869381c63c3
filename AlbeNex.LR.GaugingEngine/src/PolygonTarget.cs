/*
 * Polygon measurement target that holds keyed scan settings and turns a regular polygon feature
 * into short scan segments that cross its edges. CreateScanPath first places the vertices by
 * rotating a radius vector about the feature normal. It then walks each side and lays ScansPerSide
 * segments across it, each reaching ClearanceZone on both sides of the edge. Stacking is kept in
 * its own field and copied by CopyFrom, while the other settings go through the base settings
 * store.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    [GEAPITarget("Polygon")]
    [MeasuresFeaturesOfType(typeof(PolygonFeature))]
    [TargetResultType(typeof(PolygonTargetResult))]
    internal class PolygonTarget : LibFelTargetT<PolygonFeature>
    {
        public PolygonTarget()
            : this(new PolygonFeature())
        {
        }

        private int _stacking = 4;

        public PolygonTarget(PolygonFeature PolygonFeature) : base(PolygonFeature) { }
        /// <summary>
        /// Passes the source's feature to the base constructor, then CopyFrom copies the base state
        /// and Stacking.
        /// </summary>
        public PolygonTarget(PolygonTarget from) : base(from.Feature) { CopyFrom(from); }

        protected override void CopyFrom(Target<PolygonFeature> other)
        {
            base.CopyFrom(other);

            // Throws InvalidCastException when other is some other Target<PolygonFeature> subtype.
            PolygonTarget other_ = (PolygonTarget)other;
            this.Stacking = other_.Stacking;
        }

        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking
        {
            get
            {
                return this._stacking;
            }

            set
            {
                this.ThrowIfFrozen();
                this._stacking = value;
            }
        }

        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get => GetMeasurementSettingsValue<double>("PointSpacing"); set => SetMeasurementSettingsValue<double>("PointSpacing", value); }

        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold { get => GetMeasurementSettingsValue<double>("QualityThreshold"); set => SetMeasurementSettingsValue<double>("QualityThreshold", value); }

        [GEAPIMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get => GetMeasurementSettingsValue<double>("ClearanceZone"); set => SetMeasurementSettingsValue("ClearanceZone", value); }

        /// <summary>
        /// Stored under the key ScansPerSide, which matches its API name; zero or a negative value
        /// yields no segments at all.
        /// </summary>
        [GEAPIMeasurementSetting("ScansPerSide")]
        public int ScansPerSide { get => GetMeasurementSettingsValue<int>("ScansPerSide"); set => SetMeasurementSettingsValue("ScansPerSide", value); }

        [GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod { get => GetMeasurementSettingsValue<EnhancedMeasurementMode>("IDCMethod"); set => SetMeasurementSettingsValue("IDCMethod", (int) value); }

        public override int[] MeasureAsync(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException();
        }

        public TargetResult MeasureLegacy(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException().Log();
        }

        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            var path = new ScanPath();

            Point3D center = Feature.Location;
            Vector3D normal = Feature.Normal, axis = Feature.Axis;
            // cz is the half-length of each crossing segment, and clearance is a fraction of a
            // step that shifts scan positions along a side by half a step.
            double radius = Feature.Radius,
                   cz = ClearanceZone,
                   clearance = 0.500;
                   

            // Naxis is perpendicular to both normal and axis. If they are parallel, the product
            // has no length, and the method returns an empty path with a fixed 1e-4 spacing rather
            // than PointSpacing.
            Vector3D Naxis = normal.Cross(axis).Unit();
            if (Naxis.Norm() < 1e-10)
                return new Tuple<ScanPath, PointSpacing>(path, new PointSpacing(1e-4));

            // Rebuilds axis so it lies in the polygon plane, exactly perpendicular to normal, even
            // if the feature's axis is tilted. startRV then points from the centre to the first
            // vertex at distance Radius.
            axis = Naxis.Cross(normal).Unit();
            Vector3D startRV = axis * radius,
                    axisN = normal;
            // Angle between neighbouring vertices; for example, Sides = 6 gives π/3, which is 60
            // degrees.
            double countStep = 2 * System.Math.PI / Feature.Sides;

            var points = new List<Point3D>();
            for (int i = 0; i < Feature.Sides; ++i)
            {
                double angle = countStep * i;
                // Rodrigues rotation of startRV about the unit normal. Because startRV is
                // perpendicular to the normal, the last term vanishes and vertex i lands at angle
                // countStep·i. For example, Sides = 4 and Radius = 1 put the vertices at 0, 90,
                // 180 and 270 degrees.
                Vector3D rv = startRV * System.Math.Cos(angle)
                            + axisN.Cross(startRV) * System.Math.Sin(angle)
                            + axisN * (1-System.Math.Cos(angle)) * axisN.Dot(startRV);
                points.Add(center + rv);
            }

            // sgn flips after every segment, including across side boundaries, so consecutive
            // segments run in opposite directions; sgn2 flips once per side.
            int sgn = 1;
            int sgn2 = 1;
            for (int i = 0; i < Feature.Sides; ++i)
            {
                // The modulo wraps the last vertex back to vertex 0, which closes the polygon.
                int iNext = (i+1) % Feature.Sides;
                // At the side's mid-angle, the rotated startRV points from the centre toward the
                // side's midpoint, which for a regular polygon is perpendicular to that side.
                double angle = (countStep * i) + (countStep /2);

                // Splits the side into ScansPerSide + 1 equal steps; a side of length 4 with
                // ScansPerSide = 3 gives a step of 1.
                double step = ((points[iNext] - points[i]).Norm()) / ((ScansPerSide)+1);

                Vector3D parallel = (startRV * System.Math.Cos(angle)
                            + axisN.Cross(startRV) * System.Math.Sin(angle)
                            + axisN * (1-System.Math.Cos(angle)) * axisN.Dot(startRV)).Unit();

                Vector3D dir = (points[iNext] - points[i]).Unit();
                for(int j = 0; j < ScansPerSide; ++j)
                {
                    // Positions sit at (j + 1 ± 0.5)·step from vertex i. With step 1 and three
                    // scans, even-indexed sides use 1.5, 2.5 and 3.5, and odd-indexed sides use
                    // 0.5, 1.5 and 2.5, so adjacent sides are staggered by half a step.
                    Point3D plus = points[i] + dir * ((j+ 1 + (sgn2 * clearance))* step);
                    // Each segment runs along the side's outward direction, from ClearanceZone
                    // outside the edge to ClearanceZone inside it, or the reverse when sgn is
                    // negative.
                    path.AddSegment(new []{ plus+(parallel*(sgn*cz)), plus-(parallel*(sgn*cz))});

                    sgn = -sgn;
                }
                sgn2 = -sgn2;
            }

            return new Tuple<ScanPath, PointSpacing>(path, new PointSpacing(PointSpacing));
        }
    }
}
