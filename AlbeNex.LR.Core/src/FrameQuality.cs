namespace AlbeNex.LR.Core
{
    using AlbeNex.LR.MathLib;
    using System;
    using System.Linq;

    /// <summary>
    /// Basic frame quality class derived from AzElRangeQuality
    /// </summary>
    internal class FrameQuality : AzElRangeQuality
    {
        /// <summary>
        /// 56 bytes is the seven doubles written by Pack, at 8 bytes each.
        /// </summary>
        internal const int c_nBinarySize = 56;

        /// <summary>
        /// Each instance holds its own matrix. The constructors clone or build one, and Rotation
        /// hands out a clone.
        /// </summary>
        private AsiABGRotationMatrix _rotation = new AsiABGRotationMatrix();

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbeNex.LR.Core.FrameQuality"/> class.
        /// </summary>
        public FrameQuality()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbeNex.LR.Core.FrameQuality"/> class.
        /// </summary>
        /// <param name="az">azimuth</param>
        /// <param name="el">elevation</param>
        /// <param name="range">range</param>
        /// <param name="alpha">alpha</param>
        /// <param name="beta">beta</param>
        /// <param name="gamma">gamma</param>
        /// <param name="qual">quality</param>
        public FrameQuality(double az, double el, double range, 
            double alpha, double beta, double gamma, double qual)
        {
            // The inherited properties are set directly after the base default constructor runs.
            this.Range = range;
            this.Az = az;
            this.El = el;
            this.Quality = qual;
            this._rotation = new AsiABGRotationMatrix(alpha, beta, gamma);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbeNex.LR.Core.FrameQuality"/> class.
        /// </summary>
        /// <param name="aer">aer</param>
        /// <param name="alpha">alpha</param>
        /// <param name="beta">beta</param>
        /// <param name="gamma">gamma</param>
        /// <param name="qual">quality</param>
        public FrameQuality(AzElRange aer, double alpha, double beta, double gamma, double qual)
            : base(aer, qual)
        {
            this._rotation = new AsiABGRotationMatrix(alpha, beta, gamma);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlbeNex.LR.Core.FrameQuality"/> class.
        /// </summary>
        /// <param name="tfm">transformation matrix</param>
        /// <param name="qual">quality</param>
        public FrameQuality(AsiABGTransformationMatrix tfm, double qual)
            : base(AzElRange.FromPoint(tfm.Origin), qual)
        {
            // Cloned so that later changes to tfm do not alter this frame.
            this._rotation = tfm.Matrix.Clone() as AsiABGRotationMatrix;
        }

        /// <summary>
        /// Gets the rotation matrix
        /// </summary>
        public AsiABGRotationMatrix Rotation
        {
            // Returns a copy, so changes to it do not reach this frame. Change the angles through
            // Alpha, Beta and Gamma instead.
            get { return _rotation.Clone() as AsiABGRotationMatrix; }
        }

        /// <summary>
        /// Gets the transformation matrix – Rotation + Translation
        /// this may not be the mathematically correct way but it is compatible with software for M3D frames
        /// </summary>
        public AsiABGTransformationMatrix Transform
        {
            // Built with this frame as the origin, together with the three angles.
            get { return new AsiABGTransformationMatrix(this, _rotation.Alpha, _rotation.Beta, _rotation.Gamma); }
        }

        /// <summary>
        /// Gets or sets ZYX Euler angle alpha
        /// </summary>
        public double Alpha
        {
            get { return this._rotation.Alpha; }
            set { this._rotation.Alpha = value; }
        }

        /// <summary>
        /// Gets or sets ZYX Euler angle beta
        /// </summary>
        public double Beta
        {
            get { return this._rotation.Beta; }
            set { this._rotation.Beta = value; }
        }

        /// <summary>
        /// Gets or sets ZYX Euler angle gamma
        /// </summary>
        public double Gamma
        {
            get { return this._rotation.Gamma; }
            set { this._rotation.Gamma = value; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Field order here is range, azimuth, elevation, the three angles, then quality. The
            // "R" format keeps each double round-trippable.
            return string.Format("{0:R},{1:R},{2:R},{3:R},{4:R},{5:R},{6:R}", this.Range, this.Az, this.El, this._rotation.Alpha, this._rotation.Beta, this._rotation.Gamma, Quality);
        }

        /// <summary>
        /// Packs frame in binary format
        /// </summary>
        /// <param name="bp">binary packer</param>
        internal void Pack(IBytePacker bp)
        {
            // The order range, azimuth, elevation, quality, alpha, beta, gamma defines the binary
            // layout. Unpack must read in the same order.
            bp.PackDouble(Range);
            bp.PackDouble(Az);
            bp.PackDouble(El);
            bp.PackDouble(Quality);

            bp.PackDouble(this._rotation.Alpha);
            bp.PackDouble(this._rotation.Beta);
            bp.PackDouble(this._rotation.Gamma);
        }

        /// <summary>
        /// Unpack frame from binary format
        /// </summary>
        /// <param name="bu">binary unpacker</param>
        internal void Unpack(IByteUnpacker bu)
        {
            this.Range = bu.UnpackDouble();
            this.Az = bu.UnpackDouble();
            this.El = bu.UnpackDouble();
            this.Quality = bu.UnpackDouble();
            var alpha = bu.UnpackDouble();
            var beta = bu.UnpackDouble();
            var gamma = bu.UnpackDouble();
            // A new matrix replaces the old one, so clones handed out earlier keep the old angles.
            this._rotation = new AsiABGRotationMatrix(alpha, beta, gamma);
        }
    }
}
