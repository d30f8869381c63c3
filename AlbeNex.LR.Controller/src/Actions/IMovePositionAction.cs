namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes a move to an azimuth/elevation position
    /// </summary>
    internal interface IMovePositionAction : IAction
    {
        /// <summary>
        /// Range is applied only when ChangeRange is true.
        /// </summary>
        double Range { get; set; }

        /// <summary>
        /// When false, the move keeps the current range and changes only azimuth and elevation.
        /// </summary>
        bool ChangeRange { get; set; }

        double Azimuth { get; set; }

        double Elevation { get; set; }
    }
}
