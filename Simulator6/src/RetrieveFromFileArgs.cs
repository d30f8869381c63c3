/*
 * Event data with a status text and a completion percentage, held in public fields that the
 * constructor sets.
 */
using System;

namespace Simulator6
{
    class RetrieveFromFileArgs : EventArgs
    {
        public string Status;
        public int PercentComplete;

        public RetrieveFromFileArgs(string status, int percentComplete)
        {
            Status = status;
            PercentComplete = percentComplete;
        }
    }
}
