/*
 * Holds a pose as azimuth, elevation and range, plus alpha, beta and gamma angles and a quality
 * value, and turns it into matrices. Each read of a matrix property builds a fresh array. The 3x3
 * rotation is copied from an AsiABGRotationMatrix built from the three angles. The 4x4 form adds a
 * translation column taken from the point that the az/el/range part describes. The implicit
 * conversions keep only the position fields and drop the angles.
 */
using System;
namespace AlbeNex.LR.MathLib.Struct
{
    public struct FrameQuality
    {
        public double Az { get; private set; }
        public double El { get; private set; }
        public double Range { get; private set; }
        public double Alpha { get; private set; }
        public double Beta { get; private set; }
        public double Gamma { get; private set; }
        public double Quality { get; private set; }

        public FrameQuality(double az, double el, double range, double alpha, double beta, double gamma, double quality) : this()
        {
            Az = az;
            El = el;
            Range = range;
            Alpha = alpha;
            Beta = beta;
            Gamma = gamma;
            Quality = quality;
        }

        public FrameQuality(AzElRange aer, double alpha, double beta, double gamma, double quality)
            : this()
        {
            Az = aer.Az;
            El = aer.El;
            Range = aer.Range;
            Alpha = alpha;
            Beta = beta;
            Gamma = gamma;
            Quality = quality;
        }

        public FrameQuality(AzElRangeQuality aerq, double alpha, double beta, double gamma)
            : this()
        {
            Az = aerq.Az;
            El = aerq.El;
            Range = aerq.Range;
            Alpha = alpha;
            Beta = beta;
            Gamma = gamma;
            Quality = aerq.Quality;
        }

        public double[,] RotationMatrix
        {
            get
            {
                double[,] val = new double[3, 3];
                FillRotation(val);
                return val;
            }
        }

        public double[,] TransformationMatrix
        {
            get
            {
                // Row 3 keeps zeros in its first three columns from array initialization, and only
                // val[3, 3] is set to 1, so the result has the homogeneous-transform layout.
                double[,] val = new double[4, 4];
                FillRotation(val);
                // The cast drops the angles and quality, so only the position reaches the Point3D
                // conversion.
                Point3D translation = new Point3D((AzElRange)this);
                val[0, 3] = translation.X;
                val[1, 3] = translation.Y;
                val[2, 3] = translation.Z;
                val[3, 3] = 1.0;
                return val;
            }
        }

        private void FillRotation(double[,] val)
        {
            AsiABGRotationMatrix matrix = new AsiABGRotationMatrix(Alpha, Beta, Gamma);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    val[i, j] = matrix[i, j];
                }
            }
        }

        // Conversion Operators
        public static implicit operator AzElRange(FrameQuality frame)
        {
            return new AzElRange(frame.Az, frame.El, frame.Range);
        }

        /// <summary>
        /// Unlike the AzElRange conversion, this one carries Quality along; both lose the three
        /// angles.
        /// </summary>
        public static implicit operator AzElRangeQuality(FrameQuality frame)
        {
            return new AzElRangeQuality(frame.Az, frame.El, frame.Range, frame.Quality);
        }
    }
}
