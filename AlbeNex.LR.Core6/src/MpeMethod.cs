namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// How the maximum permissible error of a point-pair distance is computed
    /// (DistDataHybridCalibrationSolver.GetMpe).
    /// </summary>
    internal enum MpeMethod
    {
        /// <summary>ISO 10360 form: range and transverse terms weighted by the sight-line angles.</summary>
        ISO10360,
        /// <summary>ITCC form: the mean radius of both points for the angular and range terms.</summary>
        ITCC
    }
}
