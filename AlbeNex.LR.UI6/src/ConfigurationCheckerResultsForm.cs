using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Controller6.ConfigChecker;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Runs the configuration checker (Controller6 ConfigCheckerExecutor) with the chosen
    /// arguments on a worker thread, shows its progress and then one row per rule result and per
    /// baseline difference.
    /// </summary>
    internal class ConfigurationCheckerResultsForm : Form
    {
        private readonly Label _status = new Label();
        private readonly ListView _results = new ListView();
        private readonly Button _close = new Button();
        private readonly ConfigCheckerExecutor _executor = new ConfigCheckerExecutor();

        public ConfigurationCheckerResultsForm()
        {
            Text = "Configuration Check Results";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 400);
            _status.SetBounds(10, 10, 620, 20);
            _results.SetBounds(10, 35, 620, 320);
            _results.View = View.Details;
            _results.FullRowSelect = true;
            _results.Columns.Add("Check", 300);
            _results.Columns.Add("Result", 300);
            _close.Text = "Close";
            _close.DialogResult = DialogResult.Cancel;
            _close.SetBounds(555, 365, 75, 25);
            CancelButton = _close;
            Controls.AddRange(new Control[] { _status, _results, _close });
            _executor.OnProgress += (s, e) => Post(() => _status.Text = e.Status);
            _executor.OnError += (s, e) => Post(() => _status.Text = e.Status);
            _executor.OnFinished += (s, e) => Post(() => ShowResults(e.Results));
        }

        internal IClrUI UI { get; set; }

        internal ConfigCheckerArguments Arguments { get; set; }

        public int ResultCount
        {
            get { return _results.Items.Count; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var worker = new Thread(() =>
            {
                try
                {
                    _executor.Execute(Arguments);
                }
                catch (Exception ex)
                {
                    Post(() => _status.Text = ex.Message);
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _executor.UserCancel = true;
            base.OnFormClosing(e);
        }

        private void ShowResults(ConfigCheckerResults results)
        {
            _results.Items.Clear();
            if (results == null)
            {
                return;
            }
            foreach (ConfigCheckerRuleResult r in results.RuleResults)
            {
                _results.Items.Add(new ListViewItem(new[] { r.Rule != null ? r.Rule.ToString() : string.Empty, r.Passed.ToString() }));
            }
            foreach (ConfigCheckerBaselineComparisonResult r in results.BaselineResults)
            {
                _results.Items.Add(new ListViewItem(new[] { r.Section + "/" + r.Entry, r.Passed.ToString() }));
            }
            _status.Text = string.Format("{0} checks done.", _results.Items.Count);
        }

        private void Post(Action a)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(a);
            }
        }
    }
}
