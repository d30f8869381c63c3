namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a trihedral measurement
    /// </summary>
    internal interface ITrihedralAction : IAction
    {
        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }
    }
}
