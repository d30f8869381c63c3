using System;

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Specifies optional hardware features of the G3 hardware.
    /// </summary>
    [Flags]
    internal enum HardwareFeaturesG3
    {
        /// <summary>
        /// Initializes a default hardware features enum to none.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies if the high speed option in installed in the G3 hardware
        /// </summary>
        HighSpeed = 1
    };

    /// <summary>
    /// Specifies optional hardware features of the G4 hardware.
    /// </summary>
    [Flags]
    internal enum HardwareFeaturesG4
    {
        /// <summary>
        /// Initializes a default hardware state enum to none.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies if the enhanced option in installed in the G4 hardware
        /// </summary>
        Enhanced = 1
    };

    /// <summary>
    /// Specifies the different states.
    /// </summary>
    internal enum HardwareState
    {
        /// <summary>
        /// Indicates the state is unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Indicates the hardware is warming up.
        /// </summary>
        WarmingUp = 1,
        /// <summary>
        /// Indicates the hardware is ready.
        /// </summary>
        Ready = 2,
        /// <summary>
        /// Indicates the hardware is failed.
        /// </summary>
        Fail = 4,
        /// <summary>
        /// Indicates the hardware is disconnected.
        /// </summary>
        Disconnected = 8,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        NotReady = 9,
        Standby = 10,
        Status_OK = Ready,
        TrackerDisconnected = Disconnected,
    };

    /// <summary>
    /// Home result code
    /// </summary>
    [Flags]
    internal enum HomeResultCode
    {
        /// <summary>
        /// Zero means no flag is set. Test it with equality, because HasFlag(HomeSuccess) is true
        /// for every value.
        /// </summary>
        HomeSuccess = 0x00000000,
        /// <summary>
        /// Every code is its own bit, so one result can report several failures at once. For
        /// example, 0x08 | 0x100 = 0x108 means both the az index 0 and el index 0 errors.
        /// </summary>
        HomeStatusBypass = 0x00000001,
        HomeErrorFsIndex1 = 0x00000002,
        HomeErrorFsIndex2 = 0x00000004,
        HomeErrorAzIndex0 = 0x00000008,
        HomeErrorAzCal1 = 0x00000010,
        HomeErrorAzCal2 = 0x00000020,
        HomeErrorAzIndex1 = 0x00000040,
        HomeErrorAzIndex2 = 0x00000080,
        HomeErrorElIndex0 = 0x00000100,
        HomeErrorElCal1 = 0x00000200,
        HomeErrorElCal2 = 0x00000400,
        HomeErrorElIndex1 = 0x00000800,
        HomeErrorElIndex2 = 0x00001000,

        // Spellings the other parts use for these values: each name either names one of the
        // values above (same meaning) or a value of its own.
        NotApplicable = 8192,
        HOME_SUCCEEDED = HomeSuccess,
        Success = HomeSuccess,
    };
}
