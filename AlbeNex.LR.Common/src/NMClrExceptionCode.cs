namespace AlbeNex.LR.Common.Diagnostics
{
    /// <summary>
    /// Result codes of the motion-controller calls; the tuning tools cast them to ClrError, so
    /// success is 0 like ClrError's no-error value.
    /// </summary>
    internal enum NMClrExceptionCode
    {
        ExcSuccess = 0
    }
}
