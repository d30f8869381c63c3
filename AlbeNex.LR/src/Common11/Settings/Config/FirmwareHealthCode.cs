namespace AlbeNex.LR.Common11.Settings.Config;

internal enum FirmwareHealthCode : uint
{
    // -------------------------------------------------------------------------------------------------------------
    // All Firmware component health codes operate in the following pattern:
    // Firmware(11) | Master Health Code (50) | Component (### + ''000)
    // Where component is relative from the Base, for example: General is at 0007001 = 11-50-000 + 001
    // -------------------------------------------------------------------------------------------------------------

    Base = 50000, // Firmware(11) | Master Health Code (50) | 000

    // General Settings
    InvalidFpgaVersion = Base + 1,
    AzDisabled,
    ElDisabled,
    FsDisabled,
    UnableToSetTimeOfDay,

    // Liquid Lens
    LiquidLensB5BumpError = Base + 101,
    LiquidLensThermalShutdown,
    LiquidLensBadChipRevision,
    LiquidLensPin1ConnectionFail,
    LiquidLensPin2ConnectionFail,
    LiquidLensPin3ConnectionFail,
    LiquidLensPin4ConnectionFail,
    LiquidLensCommonConnectionFail,
    LiquidLensOutputShort,
    LiquidLensOutputOpen,
    LiquidLensUnableToReadTemperature,
    LiquidLensInvalidTemperature,
    LiquidLensI2CConnectionFailed,

    // PIC
    PicI2CConnectionFailed,

    // Homing
    HomeBase = Base + 201,

    // AZ Homing
    AzNotHomed = HomeBase,
    AzHomingBypassed,
    AzInitialIndexSearchFailed,
    AzIndexFirstPassFailed,
    AzIndexSecondPassFailed,
    AzIndexSpreadExceedsThreshold,

    // EL Homing
    ElNotHomed,
    ElHomingBypassed,
    ElInitialIndexSearchFailed,
    ElIndexFirstPassFailed,
    ElIndexSecondPassFailed,
    ElIndexSpreadExceedsThreshold,

    // FS Homing
    FsNotHomed,
    FsHomingBypassed,
    FsInitialIndexSearchFailed,
    FsIndexFirstPassFailed,
    FsIndexSecondPassFailed,
    FsIndexSpreadExceedsThreshold,

    /// <summary>
    /// HomeEnd is an alias of the last FS code, so a code added after it lies outside the homing
    /// range unless HomeEnd moves.
    /// </summary>
    HomeEnd = FsIndexSpreadExceedsThreshold
}
