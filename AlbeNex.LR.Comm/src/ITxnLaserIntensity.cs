namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface Declaration for ITxn conatining Int Value corresponding to laser Light intensity. 
    /// Custom Error messages can be based on this value.
    /// </summary>
    internal interface ITxnLaserIntensity : ITxn
    {
        /// <summary>
        /// Laser light intensity as an integer. Error messages can be chosen from this value.
        /// </summary>
        int Intensity { get; }
    }
}
