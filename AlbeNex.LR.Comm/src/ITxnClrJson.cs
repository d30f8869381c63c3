namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// ITxnClrJson interface used to transmit and receive Json Strings between client and server.
    /// </summary>
    internal interface ITxnClrJson : ITxn
    {
        /// <summary>
        /// Gets or sets the json string.
        /// </summary>
        string Json { get; set; }
    }
}
