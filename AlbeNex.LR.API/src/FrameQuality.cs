namespace AlbeNex.LR.API
{
    /// <summary>
    /// Measurement of sphere ball mounting, which includes measurement vector, Euler angles, and measurement quality.
    /// </summary>
    public struct FrameQuality
    {
        /// <summary>
        /// Azimuth angle (degrees) as measured from reference coordinate frame to target reflector.
        /// </summary>
        public double Az { get; private set; }
        /// <summary>
        /// Elevation angle (degrees) as measured from reference coordinate frame to target reflector.
        /// </summary>
        public double El { get; private set; }
        /// <summary>
        /// Range (meters) as measured from reference coordinate frame to target reflector.
        /// </summary>
        public double Range { get; private set; }

        /// <summary>
        /// Alpha Euler angle of target (degrees).
        /// <remarks>
        /// Described rotation order for measurement of target coordinate frame angles.
        /// 1 – A single laser tracker standing vertically, measured a reference vector e.g. nest bottom from the origin (ball surface) of the target. The tracker is never moved.
        /// 2 – Target rotated then tracker measures same reference vector. Target is never rotated about reference vector.
        /// 3 - Steps 1 and 2 are repeated to calculate two cone traces for the target reference vector as it rotates on the table.
        /// 4 - Angle between two cones are 2x the angle between the target’s coordinate frame axes (Alpha and Beta are calculated), again assumed to be orthogonal, as the third axis to measure on the target.  Gamma is the third rotation measured.
        /// Each rotation is done around a new orthonormal mathematically defined axes of the target coordinate frame as follows:
        /// -  Target 'Z' axis = target to tracker measurement vector
        /// -  Target 'Y' axis = Cross Product of Target Z axis and Target X axis.
        /// -  Target 'X' axis = First axis of tracking in the direction measured on the target for tracking = Nest Bottom – Tracker measurement vector.
        /// </remarks>
        /// </summary>
        public double Alpha { get; private set; }
        /// <summary>
        /// Beta Euler angle of target (degrees).
        /// <remarks>
        /// Described rotation order for measurement of target coordinate frame angles.
        /// 1 – A single laser tracker standing vertically, measured a reference vector e.g. nest bottom from the origin (ball surface) of the target. The tracker is never moved.
        /// 2 – Target rotated then tracker measures same reference vector. Target is never rotated about reference vector.
        /// 3 - Steps 1 and 2 are repeated to calculate two cone traces for the target reference vector as it rotates on the table.
        /// 4 - Angle between two cones are 2x the angle between the target’s coordinate frame axes (Alpha and Beta are calculated), again assumed to be orthogonal, as the third axis to measure on the target.  Gamma is the third rotation measured.
        /// Each rotation is done around a new orthonormal mathematically defined axes of the target coordinate frame as follows:
        /// -  Target 'Z' axis = target to tracker measurement vector
        /// -  Target 'Y' axis = Cross Product of Target Z axis and Target X axis.
        /// -  Target 'X' axis = First axis of tracking in the direction measured on the target for tracking = Nest Bottom – Tracker measurement vector.
        /// </remarks>
        /// </summary>
        public double Beta { get; private set; }
        /// <summary>
        /// Gamma Euler angle of target (degrees).
        /// <remarks>
        /// Due to probes hardware orientation Gamma does not reflect the full 360 degree rotation of the target. Rather it hovers around zero.
        /// </remarks>
        /// </summary>
        public double Gamma { get; private set; }
        /// <summary>
        /// Measurement quality.
        /// </summary>
        public double Quality { get; private set; }

        /// <summary>
        /// FrameQuality constructor. Initializes all members of the struct.
        /// </summary>
        public FrameQuality(double az, double el, double range,
                            double alpha, double beta, double gamma,
                            double quality)
            : this()
        {
            Az = az;
            El = el;
            Range = range;
            Alpha = alpha;
            Beta = beta;
            Gamma = gamma;
            Quality = quality;
        }

        /// <summary>
        /// FrameQuality constructor. Initializes all members of the struct from an AzElRange.
        /// </summary>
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

        /// <summary>
        /// FrameQuality constructor. Initializes all members of the struct, taking quality from the AzElRangeQuality.
        /// </summary>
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

        /// <summary>
        /// Get the rotation matrix.
        /// </summary>
        public double[,] RotationMatrix
        {
            // Builds a new array on each call, so callers can change it without affecting this
            // struct.
            get
            {
                double[,] retVal = new double[3, 3];
                FillRotation( retVal );
                return retVal;
            }
        }

        /// <summary>
        /// Get the transformation matrix.
        /// </summary>
        public double[,] TransformationMatrix
        {
            // Homogeneous 4x4 matrix: the rotation in the upper-left 3x3 block, the translation in
            // the last column as the Cartesian point from Az, El and Range, and 1 at [3,3]. The
            // bottom row stays 0 from array initialization.
            get
            {
                double[,] retVal = new double[4, 4];
                FillRotation( retVal );
                Point3D pt = new Point3D( (AzElRange)this ); // <-- created from az, el, range
                retVal[0, 3] = pt.X;
                retVal[1, 3] = pt.Y;
                retVal[2, 3] = pt.Z;
                retVal[3, 3] = 1.0;
                return retVal;
            }
        }
        /// <summary>
        /// Fill in the rotation portion of the matrix
        /// </summary>
        /// <param name="val"></param>
        private void FillRotation(double[,] val)
        {
            // The rotation is computed by the core type from the angles on every call. Nothing is
            // cached.
            Core.FrameQuality core = ToInternalFrameQuality();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    val[i, j] = core.Rotation[i, j];
                }
            }
        }

        #region ======================= Operators ==========================

        /// <summary>
        /// Implicit conversion to AzElRange
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public static implicit operator AzElRange(FrameQuality frame)
        {
            return new AzElRange(frame.Az, frame.El, frame.Range);
        }

        /// <summary>
        /// Implicit conversion to AzElRangeQuality
        /// </summary>
        public static implicit operator AzElRangeQuality(FrameQuality frame)
        {
            return new AzElRangeQuality(frame.Az, frame.El, frame.Range, frame.Quality);
        }
        #endregion

        /// <summary>
        /// Convert to the internal core version of the FrameQuality
        /// </summary>
        /// <returns></returns>
        internal Core.FrameQuality ToInternalFrameQuality()
        {
            // The core AzElRange takes the values in Az, El, Range order.
            return new Core.FrameQuality(new MathLib.AzElRange(Az, El, Range), Alpha, Beta, Gamma, Quality);
        }

        /// <summary>
        /// Convert to an AzElRangeQuality from this FrameQuality
        /// </summary>
        /// <returns></returns>
        internal Core.AzElRangeQuality ToInternalAERQ()
        {
            // The core AzElRangeQuality takes Range first, then Az, El and Quality. Keep this
            // order if the fields change.
            return new Core.AzElRangeQuality(Range, Az, El, Quality);
        }
    }
}
