namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a surface measurement
    /// </summary>
    internal interface ISurfaceAction : IAction { 
        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
    }
}
