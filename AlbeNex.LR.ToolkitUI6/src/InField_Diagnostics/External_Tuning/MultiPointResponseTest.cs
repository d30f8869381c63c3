namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning;

    /// <summary>
    /// Multi-point response test: the LR moves point to point through a list of az/el points
    /// (degrees) for a number of rounds, each move timed until the position is reached, waiting the
    /// motion settings' multi-point delay between moves. The times go to a table and to a CSV log in
    /// the external tuning log folder.
    /// </summary>
    internal class MultiPointResponseTest : Form
    {
        private readonly IClrControllerInternal _controller;
        private readonly MotionSettings _settings;
        private readonly string _logFolder;
        private readonly TextBox _points = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 90, Text = "0 0\r\n10 5\r\n-10 -5" };
        private readonly NumericUpDown _rounds = new NumericUpDown { Minimum = 1, Maximum = 100, Value = 3, Dock = DockStyle.Top };
        private readonly ListView _results = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
        private readonly Button _run = new Button { Text = "Run", Dock = DockStyle.Bottom };
        private volatile bool _stop;

        public MultiPointResponseTest(IClrControllerInternal controller, MotionSettings settings, string logFolder)
        {
            _controller = controller;
            _settings = settings;
            _logFolder = logFolder;
            Text = "Multi-Point Response Test";
            Width = 460;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            _results.Columns.Add("Move", 50);
            _results.Columns.Add("Az, deg", 80);
            _results.Columns.Add("El, deg", 80);
            _results.Columns.Add("Time, ms", 90);
            Controls.Add(_results);
            Controls.Add(_rounds);
            Controls.Add(new Label { Text = "Rounds", Dock = DockStyle.Top });
            Controls.Add(_points);
            Controls.Add(new Label { Text = "Points (az el per line, degrees)", Dock = DockStyle.Top });
            Controls.Add(_run);
            _run.Click += Run_Click;
            FormClosing += (s, e) => _stop = true;
        }

        /// <summary>Runs the moves on a worker thread; pressing again stops after the current move.</summary>
        private void Run_Click(object sender, EventArgs e)
        {
            if (_run.Text == "Stop")
            {
                _stop = true;
                return;
            }

            double[][] points;
            try
            {
                points = _points.Lines.Where(l => l.Trim().Length > 0)
                    .Select(l => l.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(v => double.Parse(v, CultureInfo.CurrentCulture)).ToArray())
                    .ToArray();
                if (points.Length < 2 || points.Any(p => p.Length != 2))
                    throw new FormatException("Give at least two points, each as az el.");
            }
            catch (FormatException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _stop = false;
            _run.Text = "Stop";
            _results.Items.Clear();
            int rounds = (int)_rounds.Value;
            new Thread(() => RunMoves(points, rounds)) { IsBackground = true }.Start();
        }

        private void RunMoves(double[][] points, int rounds)
        {
            Directory.CreateDirectory(_logFolder);
            string log = Path.Combine(_logFolder, "MultiPointResponse_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".csv");
            try
            {
                using (var writer = new StreamWriter(log))
                {
                    writer.WriteLine("Move,Az,El,TimeMsec");
                    int move = 0;
                    for (int r = 0; r < rounds && !_stop; r++)
                    {
                        foreach (var p in points)
                        {
                            if (_stop)
                                break;
                            var clock = Stopwatch.StartNew();
                            _controller.SynchronousCallWrapper.MoveTo(p[0] * Math.PI / 180.0, p[1] * Math.PI / 180.0);
                            double msec = clock.Elapsed.TotalMilliseconds;
                            move++;
                            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3:F1}", move, p[0], p[1], msec));
                            var row = new ListViewItem(new[] { move.ToString(), p[0].ToString("F3"), p[1].ToString("F3"), msec.ToString("F1") });
                            BeginInvoke(new Action(() => _results.Items.Add(row)));
                            Thread.Sleep(Math.Max(0, _settings.MultipointDelayMSEC));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AlbeNex.LR.Common.MError.Dismiss("Multi-point response test stopped", ex);
                BeginInvoke(new Action(() => MessageBox.Show(this, AlbeNex.LR.Common.MError.GetFullMessage(ex), Text, MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
            finally
            {
                BeginInvoke(new Action(() => _run.Text = "Run"));
            }
        }
    }
}
