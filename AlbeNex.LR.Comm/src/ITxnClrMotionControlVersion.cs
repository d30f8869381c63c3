namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// This interface represents the transaction from the admin host to the client of the current MCM version number. 
    /// </summary>
    internal interface ITxnClrMotionControlVersion : ITxn
    {
        /// <summary>
        /// Gets the major revision of the MCM file content that is shared between the MCM application and the LRTarget.
        /// </summary>
        /// <value>
        /// The Major revision.
        /// </value>
        int Major { get; }

        /// <summary>
        /// Gets the minor revision of the MCM file content that is shared between the MCM application and the LRTarget.
        /// </summary>
        /// <value>
        /// The minor revision.
        /// </value>
        int Minor { get; }

        #region MetaData

        /// <summary>
        /// Gets the year form when the MCM file content that is shared between the MCM application and the LRTarget was last modified.
        /// </summary>
        /// <value>
        /// The year from when the MCM file contents was changed.
        /// </value>
        int Year { get; }

        /// <summary>
        /// Gets the month form when the MCM file content that is shared between the MCM application and the LRTarget was last modified.
        /// </summary>
        /// <value>
        /// The month from when the MCM file contents was changed.
        /// </value>
        int Month { get; }

        /// <summary>
        /// Gets the day form when the MCM file content that is shared between the MCM application and the LRTarget was last modified.
        /// </summary>
        /// <value>
        /// The day from when the MCM file contents was changed.
        /// </value>
        int Day { get; }
        #endregion
    }
}
