/*
 * Rewrites an HTML log file so that each call adds one entry, and puts the old contents back when
 * a writer reports failure. UpdateLogFile copies any existing log to a temp file and recreates the
 * log. For a fresh file it writes the header, an optional table-of-contents entry, the entry and
 * the trailer. For an existing file it replays the old lines and inserts new content where the two
 * marker lines appear. Subclasses supply WriteEntry and may override the other writers; every
 * writer signals failure by returning false, which skips the remaining steps.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace AlbeNex.LR.UI6
{
    internal abstract class HtmlLogFile : AlbeNex.LR.UI.IHtmlLogFile
    {
        protected string m_strLogfileName = "";
        protected string m_strLogfileTitle = "";
        protected bool m_bIncludeTOC = true;
        protected string m_strNodeName = "";
        /// <summary>
        /// A marker only matches when a whole line read from the old file equals it exactly. The
        /// replay loop does not copy the marker line itself, so a handler that wants later updates
        /// to find it again must write it back.
        /// </summary>
        protected const string TOC_MARKER = "<!-INSERT NEW TOC ENTRY HERE-->";
        protected const string ENTRY_MARKER = "<!-INSERT NEW LOG ENTRY HERE-->";

        #region Constructor/Destructor
        public HtmlLogFile()
        {
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Returns true only when every step succeeded. Exceptions are caught below and shown in a
        /// message box instead of being thrown.
        /// </summary>
        public virtual bool UpdateLogFile()
        {
            bool bRetVal = true;
            DateTime dt = System.DateTime.Now;

            StreamReader sr = null;
            bool bCopiedFile = false;
            String strTempFile = "";

            try
            {
                bool bIsNewFile = false;
                if (File.Exists(m_strLogfileName))
                {
                    // This flag is true when the log already exists. It selects the replay path
                    // instead of writing a new header.
                    bIsNewFile = true;
                    strTempFile = System.IO.Path.GetTempFileName();
                    // The copy is both the source read back below and the backup used on failure.
                    // Overwrite is required because GetTempFileName has already created an empty
                    // file with that name.
                    File.Copy(m_strLogfileName, strTempFile, true);
                    bCopiedFile = true;
                }

                bool bFileOpen = false;
                bool bTempFileOpen = false;
                // Opening with append set to false truncates the log. From here on, the temp copy
                // is the only holder of the previous contents.
                using (StreamWriter sw = new StreamWriter(m_strLogfileName, false))
                {
                    bFileOpen = true;

                    if ((sw != null) && (bCopiedFile == true))
                    {
                        sr = new System.IO.StreamReader(strTempFile);
                        bTempFileOpen = true;
                    }

                    if ((sw != null) && (bIsNewFile == false))
                    {
                        bRetVal = WriteHeader(sw, dt);
                    }

                    if (bRetVal == true)
                    {
                        if (bIsNewFile == false)
                        {
                            if (bRetVal == true)
                            {
                                if (m_bIncludeTOC == true)
                                {
                                    // This is a new file/info, so write the entire log entry
                                    bRetVal = WriteTOCEntry(sw, dt, true);
                                }
                            }

                            if (bRetVal == true)
                            {
                                bRetVal = WriteEntry(sw, dt);
                            }
                        }
                        else
                        {
                            // Upgrading - look for special strings in existing file
                            String strLine;
                            // The loop ends at end of file or at the first failed write. Any lines
                            // left unread are not copied, and the restore step below brings back
                            // the whole old file in that case.
                            while (((strLine = sr.ReadLine()) != null) && (bRetVal == true))
                            {
                                if ((TOC_MARKER == strLine) && (m_bIncludeTOC == true))
                                {
                                    bRetVal = WriteTOCEntry(sw, dt, false);
                                }
                                else if (ENTRY_MARKER == strLine)
                                {
                                    bRetVal = WriteEntry(sw, dt);
                                }
                                else
                                {
                                    // ReadLine strips the line ending, so a newline is added back.
                                    // A file saved with "\r\n" endings comes back with "\n" only.
                                    strLine += "\n";
                                    bRetVal = WriteLogLine(sw, strLine);
                                }
                            }
                        }
                    }

                    // The trailer is written only for fresh files. On the replay path the old
                    // closing tags pass through as ordinary copied lines.
                    if ((bRetVal == true) && (bIsNewFile == false))
                    {
                        bRetVal = WriteTrailer(sw);
                    }

                    if (bFileOpen == true)
                        sw.Close();
                }

                if (bCopiedFile == true)
                {
                    if (bTempFileOpen == true)
                    {
                        // The reader is closed first so the temp file is released before it is
                        // copied back and deleted.
                        sr.Close();
                    }

                    if (bRetVal == false)
                    {
                        // The log is restored only when a writer returned false. An exception
                        // jumps straight to the catch block and skips both this copy and the
                        // delete.
                        File.Copy(strTempFile, m_strLogfileName, true);
                    }

                    File.Delete(strTempFile);
                }

            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than thrown. The method then returns
                // false.
                bRetVal = false;
                MessageBox.Show(ex.Message);
            }

            return bRetVal;
        }

        protected abstract bool WriteEntry(StreamWriter sw, DateTime dt);
        /// <summary>
        /// LogfileTitle is written verbatim between the meta tags and the closing head tag, with no
        /// tags or newline added around it.
        /// </summary>
        virtual protected bool WriteHeader(StreamWriter sw, DateTime dt)
        {
            bool bRetVal = true;

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "<html>\n");
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "<head>\n");
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "<meta http-equiv=\"Content-Language\" content=\"en-us\">\n");
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=windows-1252\">\n");
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, m_strLogfileTitle);
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "</head>\n\n");
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "<body>\n\n");
            }

            return bRetVal;
        }

        /// <summary>
        /// By default this writes nothing and reports success, so IncludeTOC has no visible effect
        /// unless a subclass overrides it.
        /// </summary>
        protected virtual bool WriteTOCEntry(StreamWriter sw, DateTime dt, bool bFirstEntry)
        {
            return true;
        }
        virtual protected bool WriteTrailer(StreamWriter sw)
        {
            bool bRetVal = true;

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "</body>\n");
            }

            if (bRetVal == true)
            {
                bRetVal = WriteLogLine(sw, "</html>\n");
            }

            return bRetVal;
        }

        /// <summary>
        /// Any exception from the write is turned into a false return. That false stops each
        /// caller's chain of steps and, in UpdateLogFile, leads to the restore.
        /// </summary>
        virtual protected bool WriteLogLine(StreamWriter sw, String lpszLine)
        {
            bool bRetVal = true;


            try
            {
                sw.Write(lpszLine);
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion
        #region Public accessors

        public String LogfileName
        {
            get
            {
                return m_strLogfileName;
            }
            set
            {
                m_strLogfileName = value;
            }
        }

        public String LogfileTitle
        {
            get
            {
                return m_strLogfileTitle;
            }
            set
            {
                m_strLogfileTitle = value;
            }
        }

        public bool IncludeTOC
        {
            get
            {
                return m_bIncludeTOC;
            }
            set
            {
                m_bIncludeTOC = value;
            }
        }
        public String NodeName
        {
            get
            {
                return m_strNodeName;
            }
            set
            {
                m_strNodeName = value;
            }
        }
        #endregion
    }
}
