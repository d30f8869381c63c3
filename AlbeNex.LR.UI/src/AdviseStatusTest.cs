namespace AlbeNex.LR.UI
{
    /// <summary>
    /// The checks IClrUI.GetAdviseStatus reports on. The numbering is the one the public API's
    /// AdviseStatusTest uses, since the SDK converts between the two by integer cast.
    /// </summary>
    internal enum AdviseStatusTest
    {
        SelfTest = 1,
        FlipTest = 2,
        LOSeparationAdjustment = 3,
        DeviceName = 4,
        Calibration = 5,
        Linearization = 6,
        FilterCondition = 7,

        // The names the generation-5 ClrUI gives the same checks.
        SelfTestSucceeded = SelfTest,
        FlexureEliminated = FlipTest,
        LOSepTestSucceeded = LOSeparationAdjustment,
        ScannerConnected = DeviceName,
        CalibrationValid = Calibration,
        Linearity = Linearization,
    }
}
