/*
 * Writes a run's data to a text file in the legacy Automeasure log layout: a header, preliminary
 * test results, then one line per measurement in stored order.
 */
using System.IO;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// This class writes the Automeasure 'Old' log file format
    /// </summary>
    class LegacyLogFileWriter : LegacyLogFileBase
    {
        public LegacyLogFileWriter(string filename, AutomeasureSession session) : base(filename, session)
        {
            Reset();
        }

        public void Write()
        {
            // When there is no run data, nothing is written and no file is created.
            if (Data == null)
                return;

            // FileMode.Create overwrites any existing file of that name.
            using (var fs = new FileStream(Filename, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var sw = new StreamWriter(fs))
            {
                WriteHeader(sw);
                WritePrelimTestResults(sw);
                for (int i = 0; i < Data.MeasurementCount;)
                    WriteMeasurementLine(sw, Data.MeasurementAt(i++));

                sw.Flush();
                sw.Close();
            }
        }
    }
}
