using System;

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Details of a Display Format Changed event.
    /// </summary>
    internal class DisplayFormatChangedEventArgs
        : EventArgs
    {
        /// <summary>
        /// Construct a DisplayFormatChangedEventArgs
        /// </summary>
        /// <param name="action">The action to be performed due to the Display Format Change.</param>
        public DisplayFormatChangedEventArgs(DisplayFormatChangedAction action)
        {
            _action = action;
        }

        /// <summary>
        /// The action to be performed due to the Display Format Change.
        /// </summary>
        public DisplayFormatChangedAction Action
        {
            get { return _action; }
            // Action has a setter, so a handler can replace the action after the event args are
            // constructed, and that change is seen by code still holding this instance.
            set { _action = value; }
        }
        private DisplayFormatChangedAction _action;
    }
}
