using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using CT = AlbeNex.LR.Controller.DiscoverableTargets;

namespace AlbeNex.LR.API.DiscoverableTargets
{
    /// <summary>
    /// Event arguments for changes in target status.  This should be communicated to discoverable
    /// targets via their OnTargetStatus event.
    /// </summary>
    public class LRTargetStatusEventArgs : EventArgs
    {
        /// <summary>
        /// A communication from the target that will be displayed to the user
        /// </summary>
        public string Status { get; private set; }

        /// <summary>
        /// Kept private so that outside code cannot create args with a null Status.
        /// </summary>
        private LRTargetStatusEventArgs()
        {
        }

        /// <summary>
        /// Status is copied as it stands and may be null if the controller left it unset.
        /// </summary>
        internal LRTargetStatusEventArgs(CT.TargetStatusEventArgs from)
        {
            this.Status = from.Status;
        }
    }
}
