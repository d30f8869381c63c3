namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface for External probes.
    /// </summary>
    internal interface ITxnClrExtProbes : ITxn
    {
        /// <summary>
        /// Return an array of doubles for the External probes.
        /// </summary>
        /// <returns>External probes.</returns>
        double ExtProbeValue(int nWhich);
    }
}
