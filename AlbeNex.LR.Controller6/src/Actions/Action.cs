/*
 * Abstract base for actions run against an IClrController: subclasses implement Execute and
 * SetParameters and report through two events. Finishing through FireEventDone runs the Cleanup
 * hook before notifying completion listeners.
 */
using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller6.Actions
{
    abstract class Action : IAction
    {
        public event EventHandler<ActionDataEventArgs> OnActionProgress;
        public event EventHandler<ActionDataEventArgs> OnActionComplete;

        public Action()
            : base()
        {}

        public abstract void Execute(IClrController controller);

        protected void FireEventProgress(ActionData result)
        {
            if (OnActionProgress != null)
            {
                OnActionProgress(this, new ActionDataEventArgs(result));
            }
        }

        protected void FireEventDone(ActionData result)
        {
            // Cleanup runs first so a subclass's teardown is finished before OnActionComplete
            // handlers see the result.
            Cleanup();
            if (OnActionComplete != null)
            {
                OnActionComplete(this, new ActionDataEventArgs(result));
            }
        }

        protected virtual void Cleanup()
        {}

        public abstract bool SetParameters(string[] substrs);
    }
}
