/*
 * Plain data holder that pairs range and quality AsiStat values with an LO number for each of a
 * primary and a secondary LO.
 */
using System.Windows.Forms;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.UI
{
    internal class LOSeparationTestResults
    {
        public AsiStat PrimaryLOMeasurementRange;
        public AsiStat SecondaryLOMeasurementRange;
        public AsiStat PrimaryLOMeasurementQuality;
        public AsiStat SecondaryLOMeasurementQuality;
        /// <summary>
        /// Both LO numbers start at -1 and keep that value until other code assigns them.
        /// </summary>
        public int PrimaryLO = -1;
        public int SecondaryLO = -1;
    }
}
