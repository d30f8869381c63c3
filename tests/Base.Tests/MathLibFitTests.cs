using System;
using AlbeNex.LR.MathLib;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// The MathLib least squares fits on points generated from known features, with a small
    /// deterministic noise so the fits are overdetermined for real.
    /// </summary>
    public class MathLibFitTests
    {
        private const double Noise = 1e-4;

        // Deterministic noise in [-Noise, Noise].
        private static double N(int i, int k)
        {
            return Noise * Math.Sin(12.9898 * i + 78.233 * k);
        }

        // Two unit vectors perpendicular to the unit vector n and to each other.
        private static void Frame(AsiVector3D n, out AsiVector3D u, out AsiVector3D v)
        {
            u = n.PerpendicularVector();
            v = n.Cross(u);
        }

        [Fact]
        public void PlaneFitRecoversNormalAndPoint()
        {
            AsiVector3D n = new AsiVector3D(1, 2, 2).Unitize();
            AsiPoint3D p0 = new AsiPoint3D(1, 2, 3);
            Frame(n, out AsiVector3D u, out AsiVector3D v);
            AsiPoint3DCollection pts = new AsiPoint3DCollection();
            for (int i = 0; i < 40; i++)
            {
                pts.Add(p0 + u * (i % 8 - 3.5) + v * (i / 8 - 2.0) + n * N(i, 0));
            }

            AsiPlane plane = AsiPlane.LSQ(pts);

            Assert.NotNull(plane);
            Assert.True(Math.Abs(plane.Vector.Dot(n)) > 1 - 1e-6);
            Assert.True(plane.Distance(p0) < 1e-4);
        }

        [Fact]
        public void SphereFitRecoversCenterAndRadiusWithStats()
        {
            AsiPoint3D c = new AsiPoint3D(1, -2, 3);
            const double r = 5;
            AsiPoint3DCollection pts = new AsiPoint3DCollection();
            // Points on one hemisphere only (golden angle spiral), as a scanner sees a ball.
            for (int i = 0; i < 60; i++)
            {
                double z = 1 - (i + 0.5) / 60.0;
                double t = i * 2.399963;
                double s = Math.Sqrt(1 - z * z);
                AsiVector3D dir = new AsiVector3D(s * Math.Cos(t), s * Math.Sin(t), z);
                pts.Add(c + dir * (r + N(i, 1)));
            }
            AsiSphere sphere = new AsiSphere();
            AsiStat stat = new AsiStat();
            AsiVectorN errs = new AsiVectorN();

            Assert.True(sphere.LeastSquares(pts, stat, errs));

            Assert.True(sphere.Center.Distance(c) < 1e-3);
            Assert.Equal(r, sphere.Radius, 3);
            Assert.Equal(60, stat.Count);
            Assert.Equal(60, errs.Dimension);
            Assert.True(stat.Max <= 2 * Noise);
        }

        [Fact]
        public void CylinderFitRecoversAxisAndRadius()
        {
            AsiVector3D axis = new AsiVector3D(0, 0.6, 0.8);
            AsiPoint3D p0 = new AsiPoint3D(0, 1, 2);
            const double r = 2;
            Frame(axis, out AsiVector3D u, out AsiVector3D v);
            AsiPoint3DCollection pts = new AsiPoint3DCollection();
            // Half the circumference, at five heights along the axis.
            for (int i = 0; i < 50; i++)
            {
                double t = (i % 10) * Math.PI / 9.0;
                double h = (i / 10) * 1.5;
                pts.Add(p0 + axis * h + (u * Math.Cos(t) + v * Math.Sin(t)) * (r + N(i, 2)));
            }

            AsiCylinder cyl = AsiCylinder.LSQ(pts);

            Assert.Equal(r, cyl.Radius, 3);
            Assert.True(Math.Abs(cyl.Axis.Dot(axis)) > 1 - 1e-6);
            Assert.True(new AsiLine(cyl.Point, cyl.Axis).Distance(p0) < 1e-3);
        }

        [Fact]
        public void CylinderEdgeFitFindsHoleFromSurfaceAndWallPoints()
        {
            // A hole of radius 0.5 in a surface facing the scanner at the origin, 10 away.
            AsiPoint3D c = new AsiPoint3D(0.3, -0.2, 10);
            AsiVector3D n = new AsiVector3D(0.1, 0, 1).Unitize();
            Frame(n, out AsiVector3D u, out AsiVector3D v);
            AsiPoint3DCollection pts = new AsiPoint3DCollection();
            for (int i = 0; i < 36; i++)
            {
                double t = i * Math.PI / 18.0;
                AsiVector3D radial = u * Math.Cos(t) + v * Math.Sin(t);
                pts.Add(c + radial * (0.8 + N(i, 3)));                  // surface around the hole
                pts.Add(c + radial * (0.5 + N(i, 4)) + n * 0.1);       // hole wall, 0.1 deep
            }
            // Start from a guess that is off in center, normal and radius.
            AsiCircle guess = new AsiCircle(new AsiPoint3D(0.33, -0.18, 10.01), new AsiVector3D(0.12, 0.02, 1), 0.45);
            AsiCylinderEdge edge = new AsiCylinderEdge(guess, 0.2, 0);
            AsiStat stat = new AsiStat();

            Assert.True(edge.LeastSquares(pts, stat, new AsiVectorN()));

            Assert.True(edge.Center.Distance(c) < 1e-3);
            Assert.Equal(0.5, edge.Radius, 3);
            Assert.True(Math.Abs(edge.Normal.Dot(n)) > 1 - 1e-6);
            Assert.True(stat.StandardDeviation < 2 * Noise);
            Assert.Equal(0.45, guess.Radius);
        }
    }
}
