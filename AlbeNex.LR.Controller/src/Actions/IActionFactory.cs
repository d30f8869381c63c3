namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Creates actions by type name
    /// </summary>
    internal interface IActionFactory
    {
        /// <summary>
        /// Creates an action from its type name; what happens with an unknown name depends on the
        /// implementation.
        /// </summary>
        IAction Create(string actionType);
    }
}
