/*
 * Base for actions run against a controller: subclasses supply Execute and SetParameters, which
 * takes split string parts and returns a bool, and use two protected helpers to raise progress and
 * completion events that carry ActionData.
 */
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;

namespace AlbeNex.LR.Controller5.Actions
{
    internal abstract class Action : IAction
    {
        public event System.EventHandler<ActionDataEventArgs> OnActionProgress;

        public event System.EventHandler<ActionDataEventArgs> OnActionComplete;

        public abstract void Execute(IClrController controller);

        public abstract bool SetParameters(string[] substrs);

        protected void FireEventProgress(ActionData result)
        {
            // When nobody has subscribed, nothing is raised, so helpers are harmless to call.
            if (this.OnActionProgress != null) {
                this.OnActionProgress(this, new ActionDataEventArgs(result));
            }
        }

        protected void FireEventDone(ActionData result)
        {
            if (this.OnActionComplete != null) {
                this.OnActionComplete(this, new ActionDataEventArgs(result));
            }
        }
    }
}
