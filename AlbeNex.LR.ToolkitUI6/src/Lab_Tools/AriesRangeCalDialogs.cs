using System;
using System.Net;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Asks for the address of the Aries rail's motion controller; OK saves it.
    /// </summary>
    class AriesRangeCalInputForm : CLRFormBase
    {
        public AriesRangeCalInputForm(AriesRangeCalPrefs prefs)
        {
            Text = "Aries Rail";
            Width = 320;
            Height = 130;
            StartPosition = FormStartPosition.CenterParent;
            var address = new TextBox { Text = prefs.AriesIPAddress, Dock = DockStyle.Top };
            var ok = new Button { Name = "btnOK", Text = "OK", Dock = DockStyle.Right };
            var cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(address);
            Controls.Add(new Label { Text = "Motion controller IP address", Dock = DockStyle.Top });
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += (s, e) =>
            {
                if (!IPAddress.TryParse(address.Text.Trim(), out _))
                {
                    MessageBox.Show(this, "Enter an IP address.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                prefs.AriesIPAddress = address.Text.Trim();
                prefs.SaveToReg();
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }
    }

    /// <summary>
    /// Edits the Aries range calibration or verification settings; OK saves them.
    /// </summary>
    class AriesRangeCalOptionsForm : CLRFormBase
    {
        public AriesRangeCalOptionsForm(AriesRangeCalPrefs prefs, AutoMeasureMode mode)
        {
            Text = mode == AutoMeasureMode.Verification ? "Aries Range Verification Options" : "Aries Range Calibration Options";
            Width = 420;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, SelectedObject = prefs });
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += (s, e) => prefs.SaveToReg();
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }
    }
}
