namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a Retro-Reflector measurement
    /// </summary>
    internal interface IRetroReflectorAction : IAction
    {
        /// <summary>
        /// Sets the expected radius of the bullet style or SMR retroreflector being probed
        /// </summary>
        double Radius { get; set; }

        /// <summary>
        /// Boolean specifying whether to expect a sphere (SMR) (true) or bullet (false) geometry on return.
        /// </summary>
        [Mv200]
        [Mv300]
        bool IsSpherical { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
    }
}
