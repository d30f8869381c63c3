namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a tooling ball measurement
    /// </summary>
    internal interface IToolingBallAction : IAction
    {
        /// <summary>
        /// Sets the radius of the CMM tooling ball 
        /// </summary>
        [Mv200]
        [Mv300]
        double Radius { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
    }
}
