using System;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI6;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// The Tools menu's focus and camera jobs: focus constants, OI focus constants, focus stage,
    /// video and video calibration, against HostSim.
    /// </summary>
    public sealed partial class ToolkitJobTests
    {
        private ISynchronousCallWrapperInternal Device =>
            (ISynchronousCallWrapperInternal)_main.Context.Controller.SynchronousCallWrapper;

        private static void Until(Func<bool> done) => WaitFor(() => done() ? "" : null);

        [Fact]
        public void FocusConstantsCalculationShowsTheDeviceConstants()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowFocusConstantsForm();
            var form = Application.OpenForms.OfType<FocusConstantsForm>().Single();
            var measure = Field<Button>(form, "btnMeasure");
            var range = Field<TextBox>(form, "txtRange");

            for (int i = 0; i < 3; i++)
            {
                measure.PerformClick();
                Until(() => range.Text != "");
                Field<Button>(form, "btnAdd").PerformClick();
            }
            Field<Button>(form, "btnCalculate").PerformClick();

            var results = WaitFor(() => Application.OpenForms.OfType<FocusConstantsCalcResultsForm>().FirstOrDefault());
            See(results);
            // the constants now in the LR, from its scanner configuration
            var scanner = Device.GetConfig(ConfigType.Scanner, TimeSpan.FromSeconds(5), null);
            Assert.Equal(double.Parse(scanner["Focus", "IrFocusConst1"], System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(Field<TextBox>(results, "txtIR_ExistA").Text));
        }

        [Fact]
        public void OIFocusConstantsTakesTheStagesUnderTheTestSettings()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            Device.SetFocusStage(1800);
            var messages = new System.Collections.Generic.List<string>();
            string sourceDuringTest = null;
            int rows = -1;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                {
                    See(f);
                    if (f is OIFocusConstantsForm oi && sourceDuringTest == null)
                    {
                        timer.Stop();
                        Field<ToolStripMenuItem>(oi, "initializeToolStripMenuItem").PerformClick();
                        sourceDuringTest = Device.GetConfig(ConfigType.Waveform, TimeSpan.FromSeconds(5), null)["Waveform Board", "WaveformSource"];
                        Field<Button>(oi, "btnSaveStageIR").PerformClick();
                        Field<Button>(oi, "btnSaveStageRed").PerformClick();
                        Field<TextBox>(oi, "txtRange").Text = "2.0";
                        Field<TextBox>(oi, "txtWidthIR").Text = "50";
                        Field<Button>(oi, "btnAddMeasurement").PerformClick();
                        rows = Field<ListView>(oi, "listViewMeasurements").Items.Count;
                        timer.Start();
                        // closing asks whether to restore the LR's settings: yes
                        oi.BeginInvoke(new Action(Field<Button>(oi, "btnClose").PerformClick));
                    }
                    else if (f.Modal && f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(f.Text);
                        Controls(f).OfType<Button>().First(b => b.Text == "Yes").PerformClick();
                    }
                }
            };
            using (timer)
            {
                timer.Start();
                _main.Context.ToolkitUI.ShowOIFocusConstantsForm();
            }

            Assert.Equal("1", sourceDuringTest);
            Assert.Equal(1, rows);
            Assert.Equal(new[] { "Warning" }, messages);
            Assert.Equal("0", Device.GetConfig(ConfigType.Waveform, TimeSpan.FromSeconds(5), null)["Waveform Board", "WaveformSource"]);
        }

        [Fact]
        public void OIFocusConstantsImportOfATruncatedFileKeepsTheMeasurements()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "<test><information><operator>a</operator><scanner>b</scanner><date>2020-01-01T00:00:00</date></information>" +
                "<data><measurement><range>5.0</range><ir_width>40</ir_width><ir_stage>1</ir_stage><red_stage>2</red_stage></measurement><measurement><range>6.0</range><ir_wi");
            var messages = new System.Collections.Generic.List<string>();
            string row = null, saved = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                {
                    See(f);
                    if (f is OIFocusConstantsForm oi && row == null)
                    {
                        timer.Stop();
                        row = "";
                        Field<ToolStripMenuItem>(oi, "initializeToolStripMenuItem").PerformClick();
                        Field<Button>(oi, "btnSaveStageIR").PerformClick();
                        Field<Button>(oi, "btnSaveStageRed").PerformClick();
                        Field<TextBox>(oi, "txtRange").Text = "2.0";
                        Field<TextBox>(oi, "txtWidthIR").Text = "50";
                        Field<Button>(oi, "btnAddMeasurement").PerformClick();
                        timer.Start();
                        oi.BeginInvoke(new Action(() =>
                        {
                            Field<ToolStripMenuItem>(oi, "loadDataFileToolStripMenuItem").PerformClick();
                            row = Field<ListView>(oi, "listViewMeasurements").Items[0].Text;
                            saved = System.IO.File.ReadAllText(Field<string>(oi, "_dataFile"));
                            Field<Button>(oi, "btnClose").PerformClick();
                        }));
                    }
                    else if (f.Modal && f.GetType().Name == "DialogForm")
                    {
                        // the open-file dialog: type the file's name and press Open
                        var dialog = f.GetType().GetField("owner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f);
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text = file;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).PerformClick();
                    }
                    else if (f.Modal && f.GetType().Name == "MessageBoxForm")
                    {
                        // Import: keep the current data file (No); Error: OK; closing: restore (Yes)
                        messages.Add(f.Text);
                        string answer = f.Text == "Import" ? "No" : f.Text == "Error" ? "OK" : "Yes";
                        Controls(f).OfType<Button>().First(b => b.Text == answer).PerformClick();
                    }
                }
            };
            using (timer)
            {
                timer.Start();
                _main.Context.ToolkitUI.ShowOIFocusConstantsForm();
            }

            Assert.Equal(new[] { "Import", "Error", "Warning" }, messages);
            Assert.Equal("2.000000", row);
            Assert.Contains("<range>2.000000</range>", saved);
            Assert.DoesNotContain("5.000000", saved);
        }

        [Fact]
        public void FocusStageMovesAndStepsTheStage()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowFocusStageForm();
            var form = Application.OpenForms.OfType<FocusStageForm>().Single();
            var buttons = Controls(form).OfType<Button>().ToList();

            Controls(form).OfType<TextBox>().First().Text = "2500";
            buttons.Single(b => b.Text == "Move").PerformClick();
            Assert.Equal(2500, Device.GetFocusStage(null));
            buttons.Single(b => b.Text == "+").PerformClick();
            Assert.Equal(2600, Device.GetFocusStage(null));
        }

        [Fact]
        public void VideoStartsTheCameraStream()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));

            _main.Context.ToolkitUI.ShowVideoForm();

            Assert.True(_main.Context.UI.IsVideoOn);
            _main.Context.UI.StopVideo();
        }

        [Fact]
        public void VideoCalibrationStoresTheCalculatedPointingModel()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowVideoForm();
            _main.Context.ToolkitUI.ShowVideoCalForm();
            var form = Application.OpenForms.OfType<VideoCalibrationForm>().Single();

            // two sets of three views (ranges 2 and 4 m, zooms 18, 12, 6), two points each
            var file = System.IO.Path.GetTempFileName();
            var lines = new System.Collections.Generic.List<string>();
            foreach (var range in new[] { 2.0, 4.0 })
                foreach (var zoom in new[] { 18.0, 12.0, 6.0 })
                {
                    double a = 0.2 / zoom * (1 + 0.05 * range);
                    lines.Add("bitmap filename goes here");
                    lines.Add(FormattableString.Invariant($"{range:F6} 0.000000 0.000000 {zoom:F6} 0.500000 - ra az el zoom focus (for cal image)"));
                    lines.Add("2 Cal Points (px py az el)");
                    lines.Add(FormattableString.Invariant($"P1 -40.000000 30.000000 {-a:F6} {a * 0.75:F6}"));
                    lines.Add(FormattableString.Invariant($"P2 40.000000 -30.000000 {a:F6} {-a * 0.75:F6}"));
                }
            System.IO.File.WriteAllLines(file, lines);
            Field<TextBox>(form, "textBoxFileName").Text = file;

            var messages = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    See(f);
                    if (f is CameraCalResultsDialog)
                        Field<Button>(f, "buttonAccept").PerformClick();
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(f.Text);
                        f.Close();
                    }
                }
            };
            using (timer)
            {
                timer.Start();
                Field<Button>(form, "buttonCalculate").PerformClick();
                Until(() => messages.Count > 0);
            }
            System.IO.File.Delete(file);
            _main.Context.UI.StopVideo();

            Assert.Single(messages);
            Assert.Equal("True", Device.GetConfig(ConfigType.CameraCal, TimeSpan.FromSeconds(5), null)["CirclePointingModel", "Enable"]);
        }

        [Fact]
        public void VideoCalibrationReadsViewsSavedWithThreePoints()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            _main.Context.ToolkitUI.ShowVideoForm();
            _main.Context.ToolkitUI.ShowVideoCalForm();
            var form = Application.OpenForms.OfType<VideoCalibrationForm>().Single();

            // two sets of one view each (ranges 2 and 4 m), saved with three points
            var file = System.IO.Path.GetTempFileName();
            var lines = new System.Collections.Generic.List<string>();
            foreach (var range in new[] { 2.0, 4.0 })
            {
                lines.Add("bitmap filename goes here");
                lines.Add(FormattableString.Invariant($"{range:F6} 0.000000 0.000000 12.000000 0.500000 - ra az el zoom focus (for cal image)"));
                lines.Add("3 Cal Points (px py az el)");
                lines.Add("P1 -40.000000 30.000000 -0.020000 0.015000");
                lines.Add("P2 40.000000 -30.000000 0.020000 -0.015000");
                lines.Add("P3 0.000000 0.000000 0.000000 0.000000");
            }
            System.IO.File.WriteAllLines(file, lines);

            var messages = new System.Collections.Generic.List<string>();
            bool parsed;
            using (AnswerMessages(messages, f => { }))
                parsed = (bool)typeof(VideoCalibrationForm).GetMethod("ParseViewDataFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form, new object[] { file });
            System.IO.File.Delete(file);
            _main.Context.UI.StopVideo();

            Assert.Empty(messages);
            Assert.True(parsed);
        }
    }
}
