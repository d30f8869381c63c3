/*
 * Writes one HTML log entry for a flip test, with no table of contents entry, driven by the base
 * log file's WriteTOCEntry and WriteEntry overrides. The entry has a grey header row carrying a
 * timestamp. When the home-updated flag is false, a Front, Back and Difference table of range,
 * azimuth and elevation follows, read from the flip test form. Each value goes through the
 * session's display preferences: it is converted to the user's units, then formatted. The flag is
 * fixed at construction but can be changed through LogHomeUpdated, so later entries from the same
 * instance can switch layout.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Core;
using AlbeNex.LR.CabinetLib;
using System.IO;
using AlbeNex.LR.Comm;
using AlbeNex.LR.UI5;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Common;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    internal sealed class FlipTestLogFile : HtmlLogFile
    {
        // Member variables
        private Comm.ISession _session;
        private FlipTestForm _fliptest;
        /// <summary>
        /// Picks the entry layout: true writes only an "Offset Updated" header, false writes the
        /// node name header plus the measurement table.
        /// </summary>
        private bool _logHomeUpdated;

        // The Constructor
        public FlipTestLogFile(Comm.ISession session,  FlipTestForm form, bool logHomeUpdated)
        {
            _session = session;
            _fliptest = form;
            _logHomeUpdated = logHomeUpdated;
        }

        // Property for _logHomeUpdated
        public bool LogHomeUpdated 
        { 
           // Read when WriteEntry runs, so setting it changes the layout of the next entry
           // written, not earlier ones.
           get { return _logHomeUpdated; } 
           set { _logHomeUpdated = value; } 
        }

        // Write the TOC entry for the flip test
        protected override bool WriteTOCEntry(StreamWriter sw, DateTime dt, bool bFirstEntry)
        {
            // Writes nothing to the stream and always reports success, so flip test entries add no
            // table of contents lines.
            bool bOk = true;
          
             // No TOC Information, of course 
           
            return bOk;
        }

        // Write the entry for the flip test
        protected override bool WriteEntry(StreamWriter sw, DateTime dt)
        {
            bool bOk = true;

            // Any exception thrown while reading preferences, form values or writing makes the
            // method return false; lines already written before the failure stay in the stream.
            try
            {
                // Declare and initialize variables
                string linearSuffix = _session.Prefs.DisplayFormat.LinearUnitsSuffix;
                string angularSuffix = _session.Prefs.DisplayFormat.AngularUnitsSuffix;
                string strEntry = "";

                // Write structural items
                sw.WriteLine("\n");
                // The base class's entry marker is written before the entry's HTML, framed by
                // blank lines.
                sw.WriteLine(ENTRY_MARKER);
                sw.WriteLine("\n");

                // Write the Offset text
                sw.WriteLine("<p align=\"left\">&nbsp;</p>\n");
                sw.WriteLine("<p>\n");
                sw.WriteLine("<table border=\"0\" width=\"600\" bgcolor=\"#C0C0C0\">\n");
                sw.WriteLine("  <tr>\n");

                // Write node and time
                if (_logHomeUpdated)
                {
                    // dt.ToString() uses the current culture's format, so the header text follows
                    // the machine's date settings.
                    strEntry = String.Format("{0} {1}", "Offset Updated", dt.ToString());
                }
                else
                {
                    strEntry = String.Format("{0} {1}", NodeName, dt.ToString());
                }
                // The cell width of 800 sits inside a 600-wide table as written; the browser
                // decides the rendered width.
                sw.WriteLine("    <td width=\"800\" align=\"center\">{0}</td>\n", strEntry);
                sw.WriteLine("  </tr>\n");
                sw.WriteLine("</table>\n");

                // Write the section if an offset has not been updated
                if (_logHomeUpdated == false)
                {
                    // The table has four columns: a black label column, then Range with the linear
                    // unit suffix and Azimuth and Elevation with the angular suffix.
                    sw.WriteLine("<br>\n");
                    sw.WriteLine("<table border=\"1\" width=\"600\">\n");
                    sw.WriteLine("  <tr>\n");
                    sw.WriteLine("    <td width=\"75\" bgcolor=\"#000000\">&nbsp;</td>\n");

                    // R
                    sw.WriteLine("    <td width=\"235\" align=\"center\" bgcolor=\"#000000\"><font face=\"Arial\" color=\"#FFFFFF\">Range{0}</font></td>\n", linearSuffix);

                    // Az
                    sw.WriteLine("    <td width=\"233\" align=\"center\" bgcolor=\"#000000\"><font face=\"Arial\" color=\"#FFFFFF\">Azimuth{0}</font></td>\n", angularSuffix);

                    // El
                    sw.WriteLine("    <td width=\"229\" align=\"center\" bgcolor=\"#000000\"><font face=\"Arial\" color=\"#FFFFFF\">Elevation{0}</font></td>\n", angularSuffix);
                    sw.WriteLine("  </tr>\n");

                    // Write front side
                    sw.WriteLine("  <tr>\n");
                    sw.WriteLine("    <td width=\"75\" bgcolor=\"#000000\"><font face=\"Arial\" color=\"#FFFFFF\">Front</font></td>\n");

                    // r
                    strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_fliptest.FrontSide.Range));
                    // The front range is converted from internal linear units to user units, then
                    // formatted as text; azimuth and elevation follow the same two steps with the
                    // angular conversion and formatter.
                    sw.WriteLine("    <td width=\"235\" align=\"center\">{0}</td>\n", strEntry);

                    // Az
                    strEntry = _session.Prefs.DisplayFormat.FormatAngleToString(_session.Prefs.DisplayFormat.AngularUnitsToUserUnits(_fliptest.FrontSide.Az));
                    sw.WriteLine("    <td width=\"233\" align=\"center\">{0}</td>\n", strEntry);

                    // El
                    strEntry = _session.Prefs.DisplayFormat.FormatAngleToString(_session.Prefs.DisplayFormat.AngularUnitsToUserUnits(_fliptest.FrontSide.El));
                    sw.WriteLine("    <td width=\"229\" align=\"center\">{0}</td>\n", strEntry);
                    sw.WriteLine("  </tr>\n");

                    // Write back side
                    sw.WriteLine("  <tr>\n");
                    sw.WriteLine("    <td width=\"75\" bgcolor=\"#000000\"><font face=\"Arial\" color=\"#FFFFFF\">Back</font></td>\n");

                    // r
                    strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_fliptest.BackSide.Range));
                    sw.WriteLine("    <td width=\"235\" align=\"center\">{0}</td>\n", strEntry);

                    // Az
                    strEntry = _session.Prefs.DisplayFormat.FormatAngleToString(_session.Prefs.DisplayFormat.AngularUnitsToUserUnits(_fliptest.BackSide.Az));
                    sw.WriteLine("    <td width=\"233\" align=\"center\">{0}</td>\n", strEntry);

                    // El
                    strEntry = _session.Prefs.DisplayFormat.FormatAngleToString(_session.Prefs.DisplayFormat.AngularUnitsToUserUnits(_fliptest.BackSide.El));
                    sw.WriteLine("    <td width=\"229\" align=\"center\">{0}</td>\n", strEntry);
                    sw.WriteLine("  </tr>\n");

                    // Write difference
                    sw.WriteLine("  <tr>\n");
                    // The Difference row prints _fliptest.Delta as the form provides it; this
                    // method computes no difference.
                    sw.WriteLine("    <td width=\"75\" bgcolor=\"#000000\"><font face=\"Arial\" color=\"#FFFFFF\">Difference</font></td>\n");

                    // r
                    strEntry = _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(_fliptest.Delta.Range));
                    sw.WriteLine("    <td width=\"235\" align=\"center\">{0}</td>\n", strEntry);

                    // Az
                    strEntry = _session.Prefs.DisplayFormat.FormatAngleToString(_session.Prefs.DisplayFormat.AngularUnitsToUserUnits(_fliptest.Delta.Az));
                    sw.WriteLine("    <td width=\"233\" align=\"center\">{0}</td>\n", strEntry);

                    // El
                    strEntry = _session.Prefs.DisplayFormat.FormatAngleToString(_session.Prefs.DisplayFormat.AngularUnitsToUserUnits(_fliptest.Delta.El));
                    sw.WriteLine("    <td width=\"229\" align=\"center\">{0}</td>\n", strEntry);
                    sw.WriteLine("  </tr>\n");
                    sw.WriteLine("</table>");
                }
            }
            catch (Exception ex)
            {
                // The exception is discarded and only the false result reports the failure to the
                // caller.
                ex.GetType();
                bOk = false;
            }
            // True only when every write in the try block completed without an exception.
            return bOk;
        }
    }
}
