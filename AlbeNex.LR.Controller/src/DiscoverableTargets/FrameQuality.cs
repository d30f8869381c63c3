namespace AlbeNex.LR.Controller.DiscoverableTargets
{
    using MathLib;

    /// <summary>
    /// A transfer matrix that also contains a quality metric 0-1
    /// </summary>
    internal class FrameQuality : AsiABGTransformationMatrix
    {
        /// <summary>
        /// Frame quality should be a value from 0-1
        /// </summary>
        public double Quality = double.NaN;

        /// <summary>
        /// Constructor that takes a AsiABGTransformationMatrix and a quality
        /// </summary>
        /// <param name="tfm">the tranformation matrix</param>
        /// <param name="qual">the frame quality from 0-1</param>
        public FrameQuality(AsiABGTransformationMatrix tfm, double qual)
            : base(tfm)
        {
            // Stored exactly as given: nothing here clamps or checks that qual lies in 0-1, so
            // out-of-range values or NaN are kept.
            this.Quality = qual;
        }

        /// <summary>
        /// Constructor that takes a point, angles, and quality
        /// </summary>
        /// <param name="pt">the point of the tranformation matrix</param>
        /// <param name="alpha">the alpha angle of the tranformation matrix</param>
        /// <param name="beta">the beta angle of the tranformation matrix</param>
        /// <param name="gamma">the gamma angle of the tranformation matrix</param>
        /// <param name="qual">the frame quality from 0-1</param>
        public FrameQuality(AsiPoint3D pt, double alpha, double beta, double gamma, double qual)
            : base(pt.X, pt.Y, pt.Z, alpha, beta, gamma)
        {
            // The point is split into X, Y and Z for the base constructor, so the frame keeps
            // those three values rather than the pt object itself.
            this.Quality = qual;
        }

        /// <summary>
        /// Constructor that takes spherical coordinates, angles, and quality
        /// </summary>
        /// <param name="aer">the spherical point of the tranformation matrix</param>
        /// <param name="alpha">the alpha angle of the tranformation matrix</param>
        /// <param name="beta">the beta angle of the tranformation matrix</param>
        /// <param name="gamma">the gamma angle of the tranformation matrix</param>
        /// <param name="qual">the frame quality from 0-1</param>
        public FrameQuality(AzElRange aer, double alpha, double beta, double gamma, double qual)
            : base(aer, alpha, beta, gamma)
        {
            // The position arrives as azimuth, elevation and range; the base constructor receives
            // the AzElRange unchanged.
            this.Quality = qual;
        }
    }
}
