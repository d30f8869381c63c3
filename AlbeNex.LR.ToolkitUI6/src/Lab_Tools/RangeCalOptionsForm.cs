using System;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Edits the range calibration settings; OK saves them.
    /// </summary>
    class RangeCalOptionsForm : CLRFormBase
    {
        private readonly RangeCalPrefs _prefs;
        private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        public RangeCalOptionsForm(RangeCalPrefs prefs)
        {
            _prefs = prefs;
            Text = "Range Calibration Options";
            Width = 420;
            Height = 460;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(_grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            _grid.SelectedObject = _prefs;
            ok.Click += (s, e) => _prefs.SaveToReg();
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }
    }
}
