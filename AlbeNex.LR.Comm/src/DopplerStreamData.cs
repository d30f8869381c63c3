using System;
using System.Collections.Generic;

namespace AlbeNex.LR.Comm
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Flags enum. Each bit selects one stream, for example Range | DopplerVelocity is 1 + 128 =
    /// 129.
    /// </summary>
    [Flags]
    internal enum DopplerAccelerationStreamFlags
    {
        Range               = 1 << 0,
        Azimuth             = 1 << 1,
        Elevation           = 1 << 2,
        Quality             = 1 << 3,

        DopplerRange        = 1 << 4,
        DopplerFrequency    = 1 << 5,
        DopplerDisplacement = 1 << 6,
        DopplerVelocity     = 1 << 7,
        DopplerAcceleration = 1 << 8,

        ACCEL_AZ_RAW        = 1 << 9,
        ACCEL_AZ_FILTERED   = 1 << 10,
        ACCEL_EL_FILTERED   = 1 << 11,

        // Streams the generation-6 Doppler acceleration measurement asks for by default
        // (AlbeNex.LR.Comm6.TxnClrMeasureDopplerAcceleration).
        MEASURE             = 1 << 12,
        IPVEL               = 1 << 13,
        SPEED               = 1 << 14,

        // Streams the gen-6 simulator (Simulator6) fills; Az, El and its signal-processing stream names
        // (EFMOutput range, OFMOutput az, SignalStrength el, CombinedSignalStrength quality) name the streams above.
        Az                     = Azimuth,
        El                     = Elevation,
        AzFilter               = 1 << 15,
        ElFilter               = 1 << 16,
        RangeFilter            = 1 << 17,
        SignalStrength         = Elevation,
        CombinedSignalStrength = Quality,
        OFMOutput              = Azimuth,
        EFMOutput              = Range,
        OFMSquared             = 1 << 22,

        // Spellings the gen-10 vibration analysis (AlbeNex.LR.UI10) uses for the Doppler streams.
        Displacement           = DopplerDisplacement,
        Velocity               = DopplerVelocity,
        Acceleration           = DopplerAcceleration
    }

    /// <summary>
    /// LRMeasureDopplerAcceleration Transactin Dopper Stream data interface for Measure Doppler Acceleration transactions.
    /// 
    /// </summary>
    internal interface ITxnClrDopplerAccelerationStreamData : ITxn
    {
        /// <summary>
        /// Number of samples.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Set of streams present in this transaction.
        /// </summary>
        DopplerAccelerationStreamFlags StreamFlags { get; }

        /// <summary>
        /// One list of values per stream flag.
        /// </summary>
        Dictionary<DopplerAccelerationStreamFlags, List<double>> Streams { get; }
    }
}
