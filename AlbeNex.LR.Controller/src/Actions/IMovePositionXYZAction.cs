namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a move to a cartesian position
    /// </summary>
    internal interface IMovePositionXYZAction : IAction
    {
        /// <summary>
        /// Coordinates of the cartesian target the move goes to.
        /// </summary>
        double X { get; set; }

        double Y { get; set; }

        double Z { get; set; }
    }
}
