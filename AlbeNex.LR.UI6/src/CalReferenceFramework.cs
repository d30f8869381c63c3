namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Reference frames of the angle calibration's bore-sight (original) drive file.
    /// </summary>
    internal static class CalReferenceFramework
    {
        /// <summary>
        /// The outer factory frame's validation tooling ball is the first target of the
        /// bore-sight drive file.
        /// </summary>
        internal enum CoordinateSystemID
        {
            FactoryOuter
        }
    }

    /// <summary>
    /// Errors of the calibration geometry checks, numbered apart from the device's ClrError codes.
    /// </summary>
    internal enum CthulhuErrors
    {
        /// <summary>The measured outside views do not give a usable geometry.</summary>
        ERR_INVALID_GEOMETRY = -30001
    }
}
