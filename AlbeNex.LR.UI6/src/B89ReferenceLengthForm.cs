using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// B89 verification setup: the certified length (m) of the reference artifact the B89 views
    /// measure. OK keeps the entered length; the reference-length measurements already taken stay
    /// with it. The initial compensation is the one the calibration starts from.
    /// </summary>
    internal class B89ReferenceLengthForm : CLRFormBase
    {
        private readonly NumericUpDown _length = new NumericUpDown();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        private readonly CalSettingsData _settings;

        public B89ReferenceLengthForm(CalSettingsData settings, Compensation initialComp)
        {
            _settings = settings;
            InitialCompensation = initialComp;
            Text = "B89 Reference Length";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 90);
            var label = new Label { Text = "Reference length (m):" };
            label.SetBounds(10, 14, 150, 20);
            _length.DecimalPlaces = 6;
            _length.Increment = 0.001M;
            _length.Minimum = 0;
            _length.Maximum = 100;
            _length.Value = (decimal)Math.Max(0, Math.Min(100, settings.B89ReferenceLength));
            _length.SetBounds(165, 10, 145, 22);
            _ok.Text = "OK";
            _ok.DialogResult = DialogResult.OK;
            _ok.SetBounds(150, 55, 75, 25);
            _cancel.Text = "Cancel";
            _cancel.DialogResult = DialogResult.Cancel;
            _cancel.SetBounds(235, 55, 75, 25);
            AcceptButton = _ok;
            CancelButton = _cancel;
            Controls.AddRange(new Control[] { label, _length, _ok, _cancel });
            RefLenMeasurements = settings.B89RefLenMeasurements ?? new List<ICalDriveFileMeasurement>();
        }

        public Compensation InitialCompensation { get; private set; }

        public double ReferenceLength
        {
            get { return (double)_length.Value; }
        }

        public List<ICalDriveFileMeasurement> RefLenMeasurements { get; private set; }

        /// <summary>
        /// Writes the reference length and the reference-length measurements, one per line, to
        /// the raw data log.
        /// </summary>
        public void WriteRawDataLog(string fileName)
        {
            using (var w = new System.IO.StreamWriter(fileName, true))
            {
                w.WriteLine("B89 reference length: " + ReferenceLength.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                foreach (ICalDriveFileMeasurement m in RefLenMeasurements)
                {
                    w.WriteLine(m.ToString());
                }
            }
        }
    }
}
