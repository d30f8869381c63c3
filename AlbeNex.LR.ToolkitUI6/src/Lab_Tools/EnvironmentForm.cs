using System;
using System.Globalization;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Asks for the air around the interferometer (temperature °C, pressure mmHg, humidity %) and
    /// its dead path (m, from the settings) before an automated range calibration.
    /// </summary>
    class EnvironmentForm : CLRFormBase
    {
        private readonly TextBox _temperature = new TextBox { Text = "20.0" };
        private readonly TextBox _pressure = new TextBox { Text = "760.0" };
        private readonly TextBox _humidity = new TextBox { Text = "50.0" };
        private readonly TextBox _deadpath = new TextBox();

        public EnvironmentForm(RangeCalPrefs prefs)
        {
            Text = "Interferometer Environment";
            Width = 320;
            Height = 220;
            StartPosition = FormStartPosition.CenterParent;
            _deadpath.Text = prefs.DeadpathOffset.ToString("R", CultureInfo.CurrentCulture);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            AddRow(table, "Temperature, °C", _temperature);
            AddRow(table, "Pressure, mmHg", _pressure);
            AddRow(table, "Humidity, %", _humidity);
            AddRow(table, "Dead path, m", _deadpath);
            var ok = new Button { Name = "btnOK", Text = "OK", Dock = DockStyle.Right };
            var cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += Ok_Click;
        }

        public double Temperature { get; private set; }

        public double Pressure { get; private set; }

        public double Humidity { get; private set; }

        public double Deadpath { get; private set; }

        private static void AddRow(TableLayoutPanel table, string label, TextBox box)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            box.Dock = DockStyle.Fill;
            table.Controls.Add(box);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (!double.TryParse(_temperature.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var t) ||
                !double.TryParse(_pressure.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var p) ||
                !double.TryParse(_humidity.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var h) ||
                !double.TryParse(_deadpath.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var d))
            {
                MessageBox.Show(this, "Enter a number in each field.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Temperature = t;
            Pressure = p;
            Humidity = h;
            Deadpath = d;
            DialogResult = DialogResult.OK;
            Close();
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }
    }
}
