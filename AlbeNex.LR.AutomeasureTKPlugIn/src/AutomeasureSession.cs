using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using AlbeNex.LR.Common;
using AlbeNex.LR.ToolkitUI;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// One auto-measure session: the plan being edited, the run settings, the data of the current
    /// (or last loaded) run and the output viewer's chart settings. The run data and chart settings
    /// are kept in an internal backup file (Save/Restore with null), copied to the auto-save file
    /// of the run, and can be saved to or loaded from a file of the user's or written as a legacy
    /// log.
    /// </summary>
    internal class AutomeasureSession : IXmlSerializable
    {
        public AutomeasureSession()
        {
            MeasurementPlan = new MeasurementPlan();
            RunSettings = new AutomeasureRunSettings();
            OutputViewerFormSettings = new OutputViewerFormSettings();
            OutputViewerFormSettings.Reset();
            AutomeasureData = new AutomeasureRunData(MeasurementPlan, RunSettings);
        }

        public MeasurementPlan MeasurementPlan { get; private set; }

        public AutomeasureRunSettings RunSettings { get; private set; }

        public AutomeasureRunData AutomeasureData { get; private set; }

        public OutputViewerFormSettings OutputViewerFormSettings { get; private set; }

        /// <summary>
        /// Documents\AlbeNex\Toolkit\Automeasure2, created when missing.
        /// </summary>
        public string AutomeasureDirectory
        {
            get { return ReportGenerator.DefaultReportFolder; }
        }

        public string InternalBackupFileName
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\Toolkit\\Automeasure2");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "Session.xml");
            }
        }

        public string AutoSaveFileName
        {
            get { return Path.Combine(AutomeasureDirectory, "AutoSave_" + StartStamp + ".xml"); }
        }

        public string SuggestedUserFileName
        {
            get { return "Automeasure_" + StartStamp + ".xml"; }
        }

        public string SuggestedLegacyLogFileName
        {
            get { return Path.Combine(AutomeasureDirectory, "Automeasure_" + StartStamp + ".log"); }
        }

        private string StartStamp
        {
            get
            {
                DateTime t = AutomeasureData.StartTime != DateTime.MinValue ? AutomeasureData.StartTime : DateTime.Now;
                return t.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Starts new run data from the plan and run settings as they are now.
        /// </summary>
        public void ResetData()
        {
            AutomeasureData.Reset(MeasurementPlan, RunSettings);
        }

        /// <summary>
        /// Writes run data and chart settings to the file (null: the internal backup file).
        /// </summary>
        public void Save(string filename)
        {
            string f = filename ?? InternalBackupFileName;
            var s = new XmlWriterSettings { Indent = true };
            using (XmlWriter w = XmlWriter.Create(f, s))
            {
                XmlSerialize(new SerializationContext(w));
            }
        }

        /// <summary>
        /// Saves to the internal backup and copies it to the run's auto-save file.
        /// </summary>
        public void AutoSave()
        {
            Save(null);
            File.Copy(InternalBackupFileName, AutoSaveFileName, true);
        }

        /// <summary>
        /// Loads run data and chart settings from the file (null: the internal backup file);
        /// a missing internal backup leaves the session as it is.
        /// </summary>
        public void Restore(string filename)
        {
            string f = filename ?? InternalBackupFileName;
            if (filename == null && !File.Exists(f)) return;
            var s = new XmlReaderSettings { IgnoreWhitespace = true };
            using (XmlReader r = XmlReader.Create(f, s))
            {
                if (!r.IsStartElement(XmlSerializeName)) MError.Throw("Xml file did not contain automeasure session content.");
                XmlDeserialize(new SerializationContext(r));
            }
        }

        /// <summary>
        /// Writes the run data as a legacy log (null: the suggested legacy log file).
        /// </summary>
        public void SaveLegacy(string filename)
        {
            new LegacyLogFileWriter(filename ?? SuggestedLegacyLogFileName, this).Write();
        }

        #region IXmlSerializable
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "AutomeasureSession"; } }

        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            AutomeasureData.XmlSerialize(context);
            OutputViewerFormSettings.XmlSerialize(context);
            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            context.Reader.Read();
            AutomeasureData.XmlDeserialize(context);
            XmlReader r = context.Reader;
            if (r.NodeType == XmlNodeType.Element && r.Name == OutputViewerFormSettings.XmlSerializeName)
            {
                OutputViewerFormSettings.XmlDeserialize(context);
            }
            context.XmlDeserializeConclusion();
        }
        #endregion
    }

    /// <summary>
    /// The Toolkit plug-in: "Automeasure..." opens the auto-measure window (one at a time) on the
    /// Toolkit's LR.
    /// </summary>
    internal class AutomeasureTKPlugIn : IToolkitPlugIn
    {
        private AutomeasureContext _context;
        private AutoMeasureForm _form;

        public string Name
        {
            get { return "Automeasure..."; }
        }

        public void Execute(IToolkitContext context)
        {
            if (_form != null && !_form.IsDisposed)
            {
                _form.Activate();
                return;
            }
            if (_context == null)
            {
                _context = new AutomeasureContext(context);
            }
            _form = new AutoMeasureForm(_context);
            _form.FormClosed += (s, e) =>
            {
                _context.Preferences.Save();
                _form = null;
            };
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            _form.Show(owner);
        }
    }
}
