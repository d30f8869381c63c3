/*
 * Carries self-test results to event handlers, and advances a self-test state enum for a given
 * scanner. Two marker attributes tag the SelfTestResultsState members that each scanner family
 * goes through. The helper steps to the next member and then, using reflection on those markers,
 * skips members that are not tagged for the scanner's family.
 */
using System;
using AlbeNex.LR.Core;
using System.Reflection;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Wraps the results passed in at construction and exposes them read-only through Results.
    /// </summary>
    internal class SelfTestStatusEventArgs : EventArgs
    {
        private ISelfTestResults _results;

        public SelfTestStatusEventArgs(ISelfTestResults results)
        {
            _results = results;
        }

        public ISelfTestResults Results
        {
            get { return _results; }
        }
    }

    /// <summary>
    /// Tags a SelfTestResultsState member as a step that MV200 and MV401 scanners stop at.
    /// </summary>
    class Mv200Attribute : Attribute
    {
        public Mv200Attribute()
        {
            //Empty
        }
    }

    /// <summary>
    /// Tags a SelfTestResultsState member as a step that the MV300, MV330, MV350 and RD5x scanners
    /// stop at.
    /// </summary>
    class Mv300Attribute : Attribute
    {
        public Mv300Attribute()
        {
            //Empty
        }
    }

    static class SelfTestResultsStateHelper
    {
        public static void IncrementSelfTestResultState(ref SelfTestResultsState state, ScannerType type)
        {
            // Finished is terminal, so the state is left unchanged.
            if (state == SelfTestResultsState.Finished) return;

            state++;

            switch (type)
            {
                case ScannerType.MV200:
                case ScannerType.MV401:
                    // Looks up the enum field whose name matches the current value and keeps
                    // stepping until that field carries the Mv200 marker, so any Mv300-only member
                    // is passed over.
                    while(!typeof(SelfTestResultsState).GetField(state.ToString()).IsDefined(typeof(Mv200Attribute), false))
                    {
                        state++;
                    }
                    break;
                case ScannerType.MV300:
                case ScannerType.MV330:
                case ScannerType.MV350:
                case ScannerType.RD51:
                case ScannerType.RD52:
                case ScannerType.RD54:
                    while (!typeof(SelfTestResultsState).GetField(state.ToString()).IsDefined(typeof(Mv300Attribute), false))
                    {
                        state++;
                    }
                    break;
                // Any other scanner type keeps the single step already made, with no skipping.
                default:
                    return;                   
            }
        }
    }
}
