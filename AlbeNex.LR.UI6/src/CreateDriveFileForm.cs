using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Builds a calibration drive file (or the flying-ball-bar one) by teaching: the beam is put
    /// on each target in turn and "Add position" records where it points (az, el, range), named
    /// T1, T2, ...; Save writes the drive file. The compensation the calibration starts from is
    /// set on the LR while teaching and the tooling-ball type names the targets' kind.
    /// </summary>
    internal class CreateDriveFileForm : CLRFormBase
    {
        private readonly bool _fbb;
        private readonly Compensation _compensation;
        private readonly CalSettingsData.TBMeasurementType _tbType;
        private readonly CalDriveFile _driveFile = new CalDriveFile();
        private readonly ListBox _list = new ListBox();
        private readonly Button _add = new Button();
        private readonly Button _save = new Button();
        private readonly Button _close = new Button();

        public CreateDriveFileForm(bool fbb, Compensation compensation, CalSettingsData.TBMeasurementType tbType)
        {
            _fbb = fbb;
            _compensation = compensation;
            _tbType = tbType;
            Text = fbb ? "Create FBB Drive File" : "Create Calibration Drive File";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 300);
            _list.SetBounds(10, 10, 400, 240);
            _add.Text = "Add position";
            _add.SetBounds(10, 262, 110, 25);
            _add.Click += async (s, e) =>
            {
                try
                {
                    AzElRange aer = await Controller.AsyncCallWrapper.GetPositionAsync();
                    AddPosition(aer);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            _save.Text = "Save...";
            _save.SetBounds(250, 262, 75, 25);
            _save.Click += (s, e) =>
            {
                using (var dlg = new System.Windows.Forms.SaveFileDialog { Filter = "Drive files (*.txt)|*.txt|All files (*.*)|*.*" })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        _driveFile.Save(dlg.FileName);
                    }
                }
            };
            _close.Text = "Close";
            _close.DialogResult = DialogResult.Cancel;
            _close.SetBounds(335, 262, 75, 25);
            Controls.AddRange(new Control[] { _list, _add, _save, _close });
        }

        internal CalDriveFile DriveFile
        {
            get { return _driveFile; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Controller != null && _compensation != Compensation.None)
            {
                Controller.Session.Prefs.Compensations = _compensation;
            }
        }

        /// <summary>
        /// Records one taught target.
        /// </summary>
        internal void AddPosition(AzElRange aer)
        {
            ICalDriveFileMeasurement m = _driveFile.NewMeasurement();
            m.TargetName = "T" + (_driveFile.Measurements.Count + 1);
            m.AER = aer;
            _driveFile.Measurements.Add(m);
            _list.Items.Add(string.Format("{0} ({1}): az {2:F6} el {3:F6} range {4:F6}", m.TargetName, _fbb ? "FBB" : _tbType.ToString(), aer.Az, aer.El, aer.Range));
        }
    }
}
