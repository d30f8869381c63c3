namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// What an output tab shows: a per-measurement value (deviation from nominal, quality, radius)
    /// or one of the tables and image views (see StatisticsFieldHelper.IsRawDataField).
    /// </summary>
    internal enum StatisticsField
    {
        Azimuth,
        Elevation,
        Range,
        CartesianDistance,
        Quality,
        Radius,
        MeasuredTargets,
        ScaleBars,
        TargetImages,
        ScaleBarData,
    }

    /// <summary>
    /// Which unit suffix a LocalizedDescription appends.
    /// </summary>
    internal enum UnitPropertyType
    {
        None,
        Angular,
        Linear,
        Quality,
    }

    /// <summary>
    /// When a measurement run ends by itself.
    /// </summary>
    internal enum StoppingCondition
    {
        TotalIterations,
        ElapsedTime,
        UserHalt,
    }
}
