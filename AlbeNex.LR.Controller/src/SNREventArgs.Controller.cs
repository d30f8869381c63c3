using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Event arguments for controllers which implement the Signal to Noise ratio (SNR)
    /// </summary>
    internal class SNREventArgs : EventArgs
    {
        /// <summary>
        /// Public fields are filled in by the raiser after construction. The parameterless
        /// constructor leaves every field at zero.
        /// </summary>
        public float SNR;
        public float PeakValue;
        public int PeakValueIndex;
        public int DataCount;
        public double MeasuredRange;

        public SNREventArgs()
            : base()
        {
        }
    }
}
