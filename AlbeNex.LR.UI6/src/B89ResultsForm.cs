using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Shows the B89 verification log just written (reference length, then each distance and
    /// two-face test as percent of its MPE with Pass/Fail).
    /// </summary>
    internal class B89ResultsForm : Form
    {
        private readonly TextBox _text = new TextBox();

        public B89ResultsForm(CalibrationData data)
        {
            Text = "B89 Results";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 360);
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.Font = new Font(FontFamily.GenericMonospace, 9);
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
            string file = data.Settings.B89LogFile;
            _text.Text = File.Exists(file) ? File.ReadAllText(file).Replace("\n", Environment.NewLine) : "No B89 log: " + file;
        }
    }
}
