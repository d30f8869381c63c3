/*
 * Writes a legacy AutoMeasure log incrementally. Each constructor recreates the file with only the
 * header via Reset. Each Append opens the file in append mode, adds the self-test and
 * linearization lines before the first measurement, then writes one formatted measurement line.
 */
using System.IO;
using System.Linq;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal class LegacyLogFileAppender : LegacyLogFileBase
    {
        public LegacyLogFileAppender(AutomeasureSession session) : base(session.SuggestedLegacyLogFileName, session)
        {
            Reset();
        }

        public LegacyLogFileAppender(string filename, AutomeasureSession session) : base(filename, session)
        {
            Reset();
        }

        public void Append(MeasuredTarget measurement)
        {
            // Without a session there is no run data to format, so nothing is written.
            if (this.Data == null)
            { return; }

            using (var f = new FileStream(Filename, FileMode.Append, FileAccess.Write, FileShare.None))
            using (var sw = new StreamWriter(f))
            {
                WritePrelimTestResults(sw);
                WriteMeasurementLine(sw, measurement);
                sw.Flush();
                sw.Close();
            }
        }
    }
}
