namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Identifies the various formats of scan point binary format.
    /// </summary>
    internal enum ScanDataBinaryFormat
    {
        /// <summary>
        /// Names give the byte size of each field, e.g. A8 is an 8-byte azimuth and Q4 a 4-byte
        /// quality.
        /// </summary>
        Undefined = 0,

        A8E8R8Q4I1F1 = 1,
        A8E8R8Q4I2F1,

        A8E8R8Q8I1F1,
        A8E8R8Q8I2F1,

        A4E4R4Q2I1F1,
        A4E4R4Q2I2F1,

        X8Y8Z8Q8I1F1,
        X8Y8Z8Q8I2F1,

        X8Y8Z8Q4I1F1,
        X8Y8Z8Q4I2F1,

        X4Y4Z4Q2I1F1,
        X4Y4Z4Q2I2F1,

        /// <summary>
        /// Only format without the F field.
        /// </summary>
        A8E8R8Q8I4F0
    }

    /// <summary>
    /// Identifies the type of scan or rescan performed, which determines the resultant point cloud.
    /// </summary>
    internal enum ScanDataBinaryPurpose
    {
        /// <summary>
        /// Search and rescan passes each take six consecutive values starting at 100 and 175.
        /// </summary>
        Unknown = 0,

        FeatureMeasurement = 1,

        Search_0 = 100,
        Search_1,
        Search_2,
        Search_3,
        Search_4,
        Search_5,

        Rescan_0 = 175,
        Rescan_1,
        Rescan_2,
        Rescan_3,
        Rescan_4,
        Rescan_5
    }
}
