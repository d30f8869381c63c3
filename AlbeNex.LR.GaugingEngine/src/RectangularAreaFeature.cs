/*
 * Rectangular area described by a location, normal, tangent, length and width. The values are held
 * as plain auto-properties rather than in an input geometry store, and CopyFrom lets one instance
 * take them from another RectangularAreaFeature.
 */
using AlbeNex.LR.API;
using System;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Describes a rectangular feature
    /// </summary>
    internal class RectangularAreaFeature : Feature, ISinglePointFeature
    {
        public RectangularAreaFeature() : base("RectangularArea") { }

        public RectangularAreaFeature(string name, Point3D location, Vector3D normal, Vector3D tangent, double length, double width)
            : base (name)
        {
            Location = location;
            Normal = normal;
            Tangent = tangent;
            Length = length;
            Width = width;
        }

        [GEAPIInputGeometry("Location")]
        public Point3D Location { get; set; }

        [GEAPIInputGeometry("Normal")]
        public Vector3D Normal { get; set; }

        [GEAPIInputGeometry("Tangent")]
        public Vector3D Tangent { get; set; }

        [LinearValue]
        [GEAPIInputGeometry("Length")]
        public double Length { get; set; }

        [LinearValue]
        [GEAPIInputGeometry("Width")]
        public double Width { get; set; }
        /// <summary>
        /// Throws before anything changes if this instance is frozen. The type check comes after
        /// base.CopyFrom, so a feature of another type is rejected with ArgumentException only
        /// after the base part has already been copied.
        /// </summary>
        protected override void CopyFrom(Feature other)
        {
            ThrowIfFrozen();
            base.CopyFrom(other);
            RectangularAreaFeature tOther = other as RectangularAreaFeature;
            if (tOther == null)
            {
                throw new ArgumentException("parameter must be a RectangularAreaFeature instance");
            }
            Location = tOther.Location;
            Normal = tOther.Normal;
            Tangent = tOther.Tangent;
            Length = tOther.Length;
            Width = tOther.Width;
        }
    }
}
