namespace AlbeNex.LR.Comm11.Messaging;

/// <summary>
/// Enumeration of types of streams supported by the LR
/// </summary>
internal enum StreamType : ushort
{
    /// <summary>
    /// PointCloud is 28, apart from the sequential 0x01 to 0x0B values; the numbers match the
    /// device and must be kept.
    /// </summary>
    PointCloud = 28,
    Health = 0x01,
    Config = 0x02,
    Telemetry = 0x03,
    VelocityEstimate = 0x04,
    Calibration = 0x05,
    Image = 0x06,
    Reconfig = 0x07,
    VehicleStateEstimation = 0x08,
    Log = 0x09,
    IMU = 0x0A,
    DebugFifo = 0x0B,
    // Backend stream kinds named by the port map (StreamTypeHelper).
    Live = 0x0C,
    WorldPtCloud = 0x0D,
    MeasD = 0x0E,
    Feature = 0x0F,
    Track = 0x10,
    Pose = 0x11,
    ScanSampling = 0x12,
    RoiSampling = 0x13,
    EdgeSampling = 0x14,
    Sampling = 0x15,
    PhotoSampling = 0x16,
}
