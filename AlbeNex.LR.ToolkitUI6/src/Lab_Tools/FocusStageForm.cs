using System;
using System.Globalization;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Reads the focus stage and its limits and moves it: to a typed position, or up and down by a
    /// step.
    /// </summary>
    internal class FocusStageForm : CLRFormBase
    {
        private readonly Label _current = new Label { AutoSize = true };
        private readonly Label _limits = new Label { AutoSize = true };
        private readonly TextBox _target = new TextBox { Width = 100 };
        private readonly TextBox _step = new TextBox { Width = 100, Text = "100" };

        public FocusStageForm()
        {
            Text = "Focus Stage";
            Width = 320;
            Height = 220;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3 };
            table.Controls.Add(new Label { Text = "Position", AutoSize = true });
            table.Controls.Add(_current);
            table.Controls.Add(Button("Read", ReadStage));
            table.Controls.Add(new Label { Text = "Limits", AutoSize = true });
            table.Controls.Add(_limits);
            table.Controls.Add(new Label());
            table.Controls.Add(new Label { Text = "Move to", AutoSize = true });
            table.Controls.Add(_target);
            table.Controls.Add(Button("Move", () => MoveTo(ParseInt(_target))));
            table.Controls.Add(new Label { Text = "Step", AutoSize = true });
            table.Controls.Add(_step);
            var steps = new FlowLayoutPanel { AutoSize = true };
            steps.Controls.Add(Button("-", () => MoveTo(Stage() - ParseInt(_step))));
            steps.Controls.Add(Button("+", () => MoveTo(Stage() + ParseInt(_step))));
            table.Controls.Add(steps);
            Controls.Add(table);
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            if (IsHandleCreated)
                ReadStage();
            else
                Load += (s, e) => ReadStage();
        }

        private Button Button(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    MError.Dismiss("Focus stage command failed", ex);
                    MessageBox.Show(this, MError.GetFullMessage(ex), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            return button;
        }

        private int Stage()
        {
            int stage = Controller.SynchronousCallWrapper.GetFocusStage(out int min, out int max);
            _current.Text = stage.ToString(CultureInfo.CurrentCulture);
            _limits.Text = string.Format(CultureInfo.CurrentCulture, "{0} to {1}", min, max);
            return stage;
        }

        private void ReadStage()
        {
            if (Controller == null)
                return;
            try
            {
                _target.Text = Stage().ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                MError.Dismiss("Focus stage not read", ex);
                _current.Text = "?";
            }
        }

        private void MoveTo(int position)
        {
            _current.Text = Controller.SynchronousCallWrapper.SetFocusStage(position).ToString(CultureInfo.CurrentCulture);
        }

        private static int ParseInt(TextBox box)
        {
            if (!int.TryParse(box.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value))
                throw new FormatException($"'{box.Text}' is not a whole number.");
            return value;
        }
    }
}
