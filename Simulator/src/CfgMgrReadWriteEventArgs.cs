/*
 * Carries a configuration-manager state as event data, defaulting to Idle until the constructor
 * sets the passed state.
 */
using System;

namespace Simulator
{
    public enum CfgMgrState
    {
        Reading,
        Writing,
        Idle,
        Error
    }

    internal class CfgMgrReadWriteEventArgs : EventArgs
    {
        public CfgMgrState State = CfgMgrState.Idle;

        public CfgMgrReadWriteEventArgs(CfgMgrState state)
        {
            State = state;
        }
    }
}
