using System;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// Describes an operation that the controller may execute
    /// </summary>
    internal interface IAction
    {
        /// <summary>
        /// Occurs when the action reports progress
        /// </summary>
        event EventHandler<ActionDataEventArgs> OnActionProgress;

        /// <summary>
        /// Occurs when the action is complete
        /// </summary>
        event EventHandler<ActionDataEventArgs> OnActionComplete;

        /// <summary>
        /// Executes the action
        /// </summary>
        /// <param name="controller">a reference to the controller that will execute the action</param>
        void Execute(IClrController controller);

        /// <summary>
        /// Sets the parameters of the action
        /// </summary>
        /// <param name="substrs">The parameter values</param>
        bool SetParameters(string[] substrs);
    }
}
