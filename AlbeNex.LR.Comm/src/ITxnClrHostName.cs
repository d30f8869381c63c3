namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Interface wrapper for HostName class
    /// </summary>
    internal interface ITxnClrHostName : ITxn
    {
        /// <summary>
        /// Gets or sets host name
        /// </summary>
        string Hostname { get; set; }
    }
}
