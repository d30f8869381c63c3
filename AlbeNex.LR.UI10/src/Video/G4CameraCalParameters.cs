namespace AlbeNex.LR.UI10.Video
{
    /// <summary>
    /// The camera calibration: where the laser sits in the image (pixels), the image sensor's
    /// angle offset and the range-to-magnification line. Defaults are those the camera reply
    /// falls back to.
    /// </summary>
    internal class G4CameraCalParameters
    {
        public double LaserPositionX { get; set; } = 1024;

        public double LaserPositionY { get; set; } = 1024;

        public double ImageSensorAngleOffset { get; set; } = 0;

        public double RangeMagOffset { get; set; } = 0.000062068269951556751;

        public double RangeMagSlope { get; set; } = 0;
    }
}
