/* ==================================================================
*
*  FILENAME: Vector3DExtensions.cs
*
*  DESCRIPTION:
*      Vector3D utility extension methods.
*
*  ================================================================== */
using System;
using System.Collections.Generic;
namespace AlbeNex.LR.Geom11
{
    // Extension methods for Vector3D
    internal static class Vector3DExtension
    {
        /// <summary>
        /// Rotate a vector about an axis by a specified angle
        /// </summary>
        /// <param name="v">vector to rotate</param>
        /// <param name="axis">axis about which a rotation should proceed</param>
        /// <param name="thetaRad">rotation angle, in radians</param>
        /// <returns>rotated 3d vector</returns>
        public static Vector3D RotateAbout(this Vector3D v, Vector3D axis, double thetaRad)
        {
            // Rodrigues' rotation formula; it assumes 'axis' is a unit vector, otherwise the
            // result is scaled and skewed. Positive theta rotates counter-clockwise when viewed
            // looking down the axis toward its origin.
            Vector3D result = v.Scale(Math.Cos(thetaRad)) 
                            + (axis.Cross(v)).Scale(Math.Sin(thetaRad))
                            + axis.Scale((1.0 - Math.Cos(thetaRad)) * axis.Dot(v));
            return result;
        }

        /// <summary>
        /// Returns the output basis for a given normal Vector to be used for ScanMax
        /// </summary>
        /// <returns></returns>
        public static (Vector3D U, Vector3D V) TangentBasis (this Vector3D v, bool scanElevation)
        {
            // Get vector that is only slightly offset in Elevation
            // and get offset from original Vector.
            var currentAzEl = v.ToAzElRange();
            // A 2 degree elevation step gives a second direction in the same vertical plane as v;
            // near the elevation poles this can cross over the pole.
            var offsetAzElr = new AzElRange(currentAzEl.Az, currentAzEl.El + Angle.D2R(2.0), currentAzEl.Range);
            var offsetVector = offsetAzElr.ToPoint3D();
            var vOffsetUnit = offsetVector.Unit();

            if (scanElevation)
            {
                // This creates two mutually orthogonal unit vectors, which are parallel to the output point,
                // so the output plane is tangential to the unit sphere of radius R.
                // Special case arises at a pole.
                var vParallel = v.Cross(vOffsetUnit);
                var vParallelUnit = vParallel.Unit();
                // The second vector is scaled by |v|, so it is re-normalised below; for a
                // zero-length v both results are Invalid.
                var vNonOrthogonalPerpendicular = v.Cross(vParallelUnit);
                var vNonOrthogonalPerpendicularUnit = vNonOrthogonalPerpendicular.Unit();

                // With scanElevation the elevation direction comes first as U; otherwise the pair
                // is swapped.
                return (vNonOrthogonalPerpendicularUnit, vParallelUnit);
            }
            else
            {
                // This creates two mutually orthogonal unit vectors, which are parallel to the output point,
                // so the output plane is tangential to the unit sphere of radius R.
                // Special case arises at a pole.
                var vParallel = v.Cross(vOffsetUnit);
                var vParallelUnit = vParallel.Unit();
                var vNonOrthogonalPerpendicular = v.Cross(vParallelUnit);
                var vNonOrthogonalPerpendicularUnit = vNonOrthogonalPerpendicular.Unit();
                return (vParallelUnit, vNonOrthogonalPerpendicularUnit);
            }
        }

        /// <summary>
        /// Average a collection of vectors
        /// </summary>
        /// <param name="pts">collection of vectors to manipulate</param>
        /// <returns>results of performing this operation.  could return an 
        /// invalid vector if none are valid</returns>
        public static Vector3D Average(this IEnumerable<Vector3D> pts)
        {
            int ctValid = 0;

            double[] sum = new double[3];
            // Invalid (NaN) points are skipped, so one bad sample does not poison the mean.
            foreach (var pt in pts)
            {
                if (pt.IsValid())
                {
                    ++ctValid;
                    sum = Elementwise.Add(sum, pt.Values);
                }
            }

            // An empty input, or one with only invalid points, returns Invalid instead of dividing
            // by zero.
            if (ctValid <= 0)
                return Vector3D.Invalid;

            // e.g. (0,0,0), (2,4,6) and an Invalid point average to (1,2,3).
            return new Vector3D(Elementwise.Multiply(sum, 1.0 / ctValid));
        }
    }
}
