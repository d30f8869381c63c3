/*
 * Writes one HTML log entry for an LO separation measurement, with no table of contents entry, by
 * overriding the base log file's WriteTOCEntry and WriteEntry. It reads statistics from the LO
 * adjustment form: mean and standard deviation of range and mean quality for LO1 and LO2. It
 * builds a single four-column table with a node and time header, the form's info text, one row per
 * LO and a separation row. Ranges use the session's linear conversion and formatting, while
 * quality is printed raw to three decimals.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.UI5;
using System.IO;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    internal sealed class LOSeparationTestLogFile : HtmlLogFile
    {
        // Member Variables
        private Comm.ISession _session;
        /// <summary>
        /// Source of every value in the entry; it is read only when WriteEntry runs, so the values
        /// written are the ones the form holds at that moment.
        /// </summary>
        private LOAdjustmentMeasureForm  _loSeptest;

        // The Constructor
        public LOSeparationTestLogFile(Comm.ISession session, LOAdjustmentMeasureForm  form)
        {
            _session = session;
            _loSeptest = form;
         }

        // Write the TOC entry for the LO separation test
        protected override bool WriteTOCEntry(StreamWriter sw, DateTime dt, bool bFirstEntry)
        {
            // Writes nothing and always returns true, so these entries never appear in the table
            // of contents.
            bool bOk = true;
            
            // No TOC Information, of course 
           
            return bOk;
        }

        // Write the entry for the LO separation test
        protected override bool WriteEntry(StreamWriter sw, DateTime dt)
        {
            bool bOk = true;

            // An exception anywhere below returns false and leaves the part of the table already
            // written in the stream.
            try
            {
                // variable develaration and inittialization 
                string linearSuffix = _session.Prefs.DisplayFormat.LinearUnitsSuffix;
                string angularSuffix = _session.Prefs.DisplayFormat.AngularUnitsSuffix;
                string strEntry = "";

                // Write the NODE NAME, DATE, TIME
                sw.WriteLine("\n");
                sw.WriteLine(ENTRY_MARKER);
                sw.WriteLine("\n");
                // The header and info rows use colspan 4 so that they span the label column and
                // the three data columns.
                sw.WriteLine("<table border=\"2\" width=\"600\" below=\"0\">\n");
                sw.WriteLine("  <tr>\n");
                strEntry = String.Format("{0} {1}", NodeName, dt.ToString());
                sw.WriteLine("    <td width=\"800\" align=\"center\" colspan=\"4\" bgcolor=\"#FF8040\">{0}</td>\n", strEntry);
                sw.WriteLine("  </tr>\n");

                // Write the data in the log file
                sw.WriteLine("  <tr>\n");
                // The form's info string is inserted unescaped, so any HTML characters in it are
                // rendered as markup.
                sw.WriteLine("    <td width=\"800\" align=\"center\" colspan=\"4\" bgcolor=\"#C0C0C0\">{0}</td>\n", _loSeptest.GetTBInfoString());
                sw.WriteLine("  </tr>\n");

                // Write the column headings
                sw.WriteLine("  <tr>\n");
                // Range and standard deviation headings carry the linear unit suffix; quality is
                // always labelled dB because it is not converted.
                sw.WriteLine("    <td width=\"75\" bgcolor=\"#808080\">&nbsp;</td>\n");
                // Output range
                sw.WriteLine("    <td width=\"235\" align=\"center\" bgcolor=\"#808080\"><font face=\"Arial\" color=\"#FFFFFF\">Avg. Range {0}</font></td>\n", linearSuffix);
                // Standard deviation
                sw.WriteLine("    <td width=\"233\" align=\"center\" bgcolor=\"#808080\"><font face=\"Arial\" color=\"#FFFFFF\">Std. Deviation {0}</font></td>\n", linearSuffix);
                // Quality 
                sw.WriteLine("    <td width=\"229\" align=\"center\" bgcolor=\"#808080\"><font face=\"Arial\" color=\"#FFFFFF\">Avg. Quality dB</font></td>\n");
                sw.WriteLine("  </tr>\n");

                // Write LO1 Entry
                sw.WriteLine("  <tr>\n");
                sw.WriteLine("    <td width=\"75\" bgcolor=\"#808080\"><font face=\"Arial\" color=\"#FFFFFF\">LO1</font></td>\n");
                // The LO1 mean range and standard deviation are each converted to user units and
                // then formatted; the standard deviation uses the same linear conversion as the
                // mean.
                strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_loSeptest.PrimaryRange.Mean));
                sw.WriteLine("    <td width=\"235\" align=\"center\">{0}</td>\n", strEntry);

                // Write standard deviation
                strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_loSeptest.PrimaryRange.StandardDeviation));
                sw.WriteLine("    <td width=\"233\" align=\"center\">{0}</td>\n", strEntry);
                // The F3 format rounds to three decimals, for example a mean quality of 23.45678
                // is written as 23.457.
                sw.WriteLine("    <td width=\"229\" align=\"center\">{0:F3}</td>\n", _loSeptest.PrimaryQuality.Mean);
                sw.WriteLine("  </tr>\n");

                // Write LO2 Entry
                sw.WriteLine("  <tr>\n");
                sw.WriteLine("    <td width=\"75\" bgcolor=\"#808080\"><font face=\"Arial\" color=\"#FFFFFF\">LO2</font></td>\n");
                // The LO2 row repeats the LO1 layout with the secondary statistics.
                strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_loSeptest.SecondaryRange.Mean));
                sw.WriteLine("    <td width=\"235\" align=\"center\">{0}</td>\n", strEntry);

                // Write standard deviation
                strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_loSeptest.SecondaryRange.StandardDeviation));
                sw.WriteLine("    <td width=\"233\" align=\"center\">{0}</td>\n", strEntry);
                sw.WriteLine("    <td width=\"229\" align=\"center\">{0:F3}</td>\n", _loSeptest.SecondaryQuality.Mean);
                sw.WriteLine("  </tr>\n");

                // Write LOSEP Entry
                sw.WriteLine("  <tr>\n");
                // The separation is the difference of the two raw means, converted afterwards, for
                // example 12.5 minus 12.2 gives 0.3 before conversion; it is negative when the LO2
                // mean is larger.
                strEntry = String.Format("LO1 - LO2 Separation {0} {1}", _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_loSeptest.PrimaryRange.Mean - _loSeptest.SecondaryRange.Mean)), linearSuffix);
                sw.WriteLine("    <td width=\"800\" align=\"center\" colspan=\"4\" bgcolor=\"#C6DEFF\">{0}</td>\n", strEntry);
                sw.WriteLine("  </tr>\n");
                sw.WriteLine("</table>\n");

                // Write final blank lines to separate tables
                sw.WriteLine("<br>\n");
                sw.WriteLine("<br>\n");
                sw.WriteLine("<br>\n");
            }
            catch (Exception ex)
            {
                // The exception is discarded; the caller sees only the false result.
                ex.GetType();
                bOk = false;
            }
            return bOk;
        }

    }
}
