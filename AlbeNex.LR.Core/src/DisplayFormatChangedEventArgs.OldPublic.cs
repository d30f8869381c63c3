using System;

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Defines internal actions taken when the local coordinate system changes.
    /// </summary>
    public enum DisplayFormatChangedAction
    {
        /// <summary>
        /// No user defined coordinate system is present.
        /// </summary>
        NoLocalCoordinateSystem,

        /// <summary>
        /// Display format or formatter was changed.
        /// </summary>
        DisplayFormatChanged
    }

    /// <summary>
    /// Carries the reason a display format change was raised; the action can be reset after
    /// construction.
    /// </summary>
    public class DisplayFormatChangedEventArgs : EventArgs
    {
        private DisplayFormatChangedAction _action;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="action">Action taken when the local coordinate system has changed.</param>
        public DisplayFormatChangedEventArgs(DisplayFormatChangedAction action)
        {
            _action = action;
        }

        /// <summary>
        /// Gets or sets the action taken when the local coordinate system changed.
        /// </summary>
        public DisplayFormatChangedAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }
    }
}
