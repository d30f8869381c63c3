/*
 * Carries a focus-limit range as public Min and Max fields for FocusLimitsCtrl's change events.
 */
namespace AlbeNex.LR.UI6
{

    using System;

    internal class FocusLimitEventArgs : EventArgs
    {
        public double Min;
        public double Max;

        public FocusLimitEventArgs(double rMin, double rMax) : base()
        {
            Min = rMin;
            Max = rMax;
        }
    }
}
