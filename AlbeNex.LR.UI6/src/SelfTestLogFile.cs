/*
 * Turns self-test results into HTML log rows by overriding three hooks of HtmlLogFile: a header
 * that opens a seven-column table, a row per entry, and a trailer that closes the table before the
 * base trailer. Each hook chains its writes through a boolean, so later pieces are skipped once a
 * write reports false. The row comes from whatever Results holds when WriteEntry runs, and the
 * session's display preferences turn linear values into user units with their suffix.
 */
using System.IO;
using System;
using AlbeNex.LR.UI;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI6
{
    sealed class SelfTestLogFile : HtmlLogFile, ISelfTestLogFile
    {
        //
        // Private data members
        //
        ISession _session;
        /// <summary>
        /// Read by every WriteEntry call and kept until reassigned, so each new row reuses the last
        /// results unless the caller sets fresh ones first.
        /// </summary>
        private ISelfTestResults m_results = null;

        /// <summary>
        /// Hex colours put after '#' in the font tags of the per-measurement cells; the final
        /// status cell has these values written into its literals, so changing these constants does
        /// not change that cell.
        /// </summary>
        private const string c_colorPassed = "008000";
        private const string c_colorFailed = "FF0000";

        // 
        // Public Constructors
        // 
        public SelfTestLogFile(ISession session) : base()
        {
            _session = session;
        }

        public ISelfTestResults Results
        {
            get
            {
                return m_results;
            }
            set
            {
                m_results = value;
            }
        }

        //
        // Protected Methods
        //
        protected override bool WriteTOCEntry(StreamWriter sw, DateTime dt, bool bFirstEntry)
        {
            bool retval = true;

            // Only the first entry writes the header; on later calls the method writes nothing and
            // returns true.
            if (bFirstEntry)
            {
                retval = WriteLogLine(sw, "<font face=\"Arial\" size=\"2\">\n");

                if (retval)
                {
                    string sTOCTableStart = "<table border=\"1\" width=\"875\" height=\"1\" align=\"left\" cellpadding=\"4\">\n";
                    retval = WriteLogLine(sw, sTOCTableStart);
                }
                if (retval)
                {
                    // The colspan of 7 matches the seven heading cells written next, so a column
                    // added to WriteEntry also needs a heading here and a wider span.
                    string sTOCMainTitle = "<tr><td width=\"875\" height=1 valign=middle align=center colspan=7><h2>Laser Radar Self Test Log</h2></td></tr>";
                    retval = WriteLogLine(sw, sTOCMainTitle);
                }

                if (retval)
                {
                    string sTOCDataTitle = "<tr>\n" +
                        "<th width=150 height=1 valign=middle><font face=Arial size=1>Date/Time</font></th>\n" +
                        "<th width=225 height=1 valign=middle><font face=Arial size=1>Delta of ref. arm measurement and nominal value</font></th>\n" +
                        "<th width=75 height=1 valign=middle><font face=Arial size=1>Ref. Arm Quality</font></th>\n" +
                        "<th width=100 height=1 valign=middle><font face=Arial size=1>Mirror offset delta</font></th>\n" +
                        "<th width=175 height=1 valign=middle><font face=Arial size=1>Mirror offset standard deviation</font></th>\n" +
                        "<th width=75 height=1 valign=middle><font face=Arial size=1>Mirror Mean quality</font></th>\n" +
                        "<th width=75 height=1 valign=middle><font face=Arial size=1>Passed/Failed</font></th>\n" +
                        "</tr>\n";
                    retval = WriteLogLine(sw, sTOCDataTitle);
                }
            }
            return retval;
        }

        protected override bool WriteTrailer(StreamWriter sw)
        {
            // The table is closed before the base trailer so that whatever the base writes lands
            // after the table rather than inside it.
            bool retval = WriteLogLine(sw, "</table>\n");
            if (retval)
            {
                retval = base.WriteTrailer(sw);
            }
            return retval;
        }

        protected override bool WriteEntry(StreamWriter sw, DateTime dt)
        {
            // The suffix is read once per entry and appended to each linear cell.
            string strUnitSuffix = _session.Prefs.DisplayFormat.LinearUnitsSuffix;
            bool retval = WriteLogLine(sw, "\n");

            if (retval) { WriteLogLine(sw, ENTRY_MARKER); }
            if (retval) { retval = WriteLogLine(sw, "\n"); }
            if (retval) { retval = WriteLogLine(sw, "<tr>\n"); }

            if (retval)
            {
                string sLine = "";
                string sDateStamp = "";
                // NodeName, when set, is placed before the timestamp with one space between them;
                // an empty name leaves just the timestamp.
                if (NodeName.Length > 0)
                {
                    sDateStamp = String.Format("{0} {1}",NodeName, dt.ToString());
                }
                else
                {
                    sDateStamp = dt.ToString();

                }
                sLine = string.Format("<td width=150 height=1 valign=middle><b><font face=Arial size=1>{0}</font></b></td>\n",
                                                    sDateStamp);

                retval = WriteLogLine(sw, sLine);
            }

            // When Constants is null this cell is skipped, so the row has six cells. When Results
            // is null only the date cell is written.
            if (retval && m_results != null && m_results.Constants != null)
            {
                // The error is the measured length minus the nominal, taken in internal linear
                // units and only then converted and formatted, so a measured value 0.002 above
                // nominal shows as 0.002 in user units.
                string strRefArmLengthError = _session.Prefs.DisplayFormat.FormatLinearToString(
                    _session.Prefs.DisplayFormat.LinearUnitsToUserUnits(m_results.RefArmLength - m_results.Constants.RefArmNominal));
                string strLine = string.Format("<td width=225 height=1 valign=middle><b><font face=Arial size=1>{0} {1}</font></b></td>\n",
                                    strRefArmLengthError, strUnitSuffix);

                retval = WriteLogLine(sw, strLine);
            }

            if (retval && m_results != null)
            {
                // A null pass flag means the quality was not measured; otherwise the value is
                // shown to three decimals, e.g. 12.3456 becomes "12.346 (dB)".
                string sRefArmQualityValue = m_results.PassedRefArmQuality != null ? String.Format("{0:F3} (dB)", m_results.RefArmQuality) : "Not Measured";
                // Only a true flag gives the passed colour; false and null both give the failed
                // colour, so "Not Measured" also shows in red.
                string sRefArmQualityColor = m_results.PassedRefArmQuality == true ? c_colorPassed : c_colorFailed;
                string sLine = String.Format("<td width=75 height=1 valign=middle><b><font color=#{0} face=Arial size=1>{1}</font></b></td>\n",
                                             sRefArmQualityColor, sRefArmQualityValue);

                retval = WriteLogLine(sw, sLine);
            }

            if (retval && m_results != null)
            {
                // MirrorRangeStat is read before the pass flag is checked, so it must be non-null
                // whenever Results is set.
                double dMirrorRangeMean = m_results.MirrorRangeStat.Mean;
                string sMirrorOffsetValue = m_results.PassedMirrorOffsetDelta != null ?
                    _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(dMirrorRangeMean)) + " " + strUnitSuffix
                    : "Not Measured";
                string sMirrorOffsetColor = m_results.PassedMirrorOffsetDelta == true ? c_colorPassed : c_colorFailed;
                string sLine = String.Format("<td width=100 height=1 valign=middle><b><font color=#{0} face=Arial size=1>{1}</font></b></td>\n",
                                             sMirrorOffsetColor, sMirrorOffsetValue);

                retval = WriteLogLine(sw, sLine);
            }

            if (retval && m_results != null)
            {
                // Same pattern as the offset cell, using the standard deviation of the mirror
                // range statistics.
                string sMirrorOffsetStdValue = m_results.PassedMirrorOffsetStdDev != null ?
                    _session.Prefs.DisplayFormat.FormatLinearToString(_session.Prefs.DisplayFormat.LinearUnitsToUserUnits(m_results.MirrorRangeStat.StandardDeviation)) + " " + strUnitSuffix
                    : "Not Measured";
               string sMirrorOffsetStdColor = m_results.PassedMirrorOffsetStdDev == true ? c_colorPassed : c_colorFailed;
                string sLine = String.Format("<td width=175 height=1 valign=middle><b><font color=#{0} face=Arial size=1>{1}</font></b></td>\n",
                                            sMirrorOffsetStdColor, sMirrorOffsetStdValue);

                retval = WriteLogLine(sw, sLine);
            }

            if (retval && m_results != null)
            {
                // The value is the mean of the mirror quality statistics, in the same
                // three-decimal dB format as the reference-arm quality.
                string sMirrorMeanValue = m_results.PassedMirrorMeanQuality != null ? String.Format("{0:F3} (dB)", m_results.MirrorQualityStat.Mean) : "Not Measured";
                string sMirrorMeanColor = m_results.PassedMirrorMeanQuality == true ? c_colorPassed : c_colorFailed;
                string sLine = String.Format("<td width=75 height=1 valign=middle><b><font color=#{0} face=Arial size=1>{1}</font></b></td>\n",
                                             sMirrorMeanColor, sMirrorMeanValue);
                retval = WriteLogLine(sw, sLine);
            }

            if (retval && m_results != null)
            {
                string sLine = "";

                // The checks run in order, so a timed-out run shows Failed even if it was also
                // cancelled or raised an error, and Passed appears only when none of the earlier
                // flags is set and PassedOverall is exactly true; a null PassedOverall falls
                // through to Failed.
                if (m_results.TimedOut)
                {
                    sLine = "<td width=75 height=1 valign=middle><b><font color=#FF0000 face=Arial size=1>Failed</font></b></td>\n";
                }
                else if (m_results.UserCancel)
                {
                    sLine = "<td width=75 height=1 valign=middle><b><font color=#FF0000 face=Arial size=1>Cancelled</font></b></td>\n";
                }
                else if (m_results.ErrorMessage != null)
                {
                    sLine = "<td width=75 height=1 valign=middle><b><font color=#FF0000 face=Arial size=1>Error</font></b></td>\n";
                }
                else if (m_results.PassedOverall == true)
                {
                    sLine = "<td width=75 height=1 valign=middle><b><font color=#008000 face=Arial size=1>Passed</font></b></td>\n";
                }
                else
                {
                    sLine = "<td width=75 height=1 valign=middle><b><font color=#FF0000 face=Arial size=1>Failed</font></b></td>\n";
                }

                retval = WriteLogLine(sw, sLine);
            }

            // The row is closed even when Results is null, keeping the table well formed around a
            // date-only row.
            if (retval)
            {
                retval = WriteLogLine(sw, "</tr>\n");
            }

            return retval;
        }
    } // End of class SelfTestLogFile
} // End of namespace AlbeNex.LR.UI6
