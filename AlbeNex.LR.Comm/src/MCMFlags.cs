namespace AlbeNex.LR.Comm
{
    using System;
    using Core = AlbeNex.LR.Core;

    /// <summary>
    /// Represents which of the Feature Content XML Items are installed on a suite.
    /// These flags are stores in the UserLevelFeatures section of the .mcm file where
    /// the ordinal position corresponds to the decimal value of each flag 
    /// and extends to 31 bits incrementing one bit leter for each one.
    /// ...FlagX = 1 << X,
    /// </summary>
    [Flags]
    internal enum MCMFlags
    {
        /// <summary>
        /// Bit 0 of the UserLevelFeatures mask stored in the .mcm file. A new flag takes the next
        /// bit, for example 1 &lt;&lt; 1, which is 2.
        /// </summary>
        AOCRobotFrame = 1 << 0,

        /// <summary>
        /// The MCM may not be changed (stored without a robot frame).
        /// </summary>
        ReadOnly = 1 << 1,

        /// <summary>
        /// The MCM was measured as a backsight.
        /// </summary>
        Backsight = 1 << 2
    }
}
