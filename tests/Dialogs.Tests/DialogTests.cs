using System;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6;
using Xunit;
using HostSim.Tests;

namespace Dialogs.Tests
{
    /// <summary>
    /// The SDK's dialogs, opened through ClrUI on a UI connected to HostSim.
    /// </summary>
    public class DialogTests : IClassFixture<DeviceFixture>
    {
        private readonly DeviceFixture _dev;

        public DialogTests(DeviceFixture dev)
        {
            _dev = dev;
            Assert.True(dev.Connected, "ClrUI.Connect to HostSim");
        }

        [Fact]
        public void SelectHostDialogConnectsToTheTypedHost()
        {
            // the device serves one client at a time: the fixture's UI lets go and reconnects through the dialog
            _dev.Controller.Session.Connection.Disconnect();
            System.Threading.Thread.Sleep(500);
            bool connected = false;
            using (Dialog.DismissMessageBoxes(new System.Collections.Generic.List<string>()))
            {
                Dialog.Inspect<SelectHostForm>(() => connected = _dev.UI.ConnectDlg(), f =>
                {
                    Dialog.Find<RadioButton>(f, "radioBtnByHostIP").Checked = true;
                    Dialog.Find<NetworkAddressCtrl>(f, "nacIPAddress").Address = "127.0.0.1";
                    Dialog.Find<TextBox>(f, "txtHostPort").Text = _dev.Server.Port.ToString();
                    return true;
                }, f => Dialog.Find<Button>(f, "btnConnect").PerformClick());
            }
            Assert.True(connected);
            Assert.True(_dev.Controller.Session.Connection.Connected);
        }

        [Fact]
        public void EnvironmentDialogShowsTheDeviceSensors()
        {
            ListView list = null;
            bool shown = Dialog.Inspect<EnvironmentForm>(() => _dev.UI.ShowEnvironmentModal(), f =>
            {
                list = Dialog.Find<ListView>(f, "listViewEnv");
                return list != null && list.Items.Count > 0 && list.Items.Cast<ListViewItem>().Any(i => i.SubItems.Count > 1 && i.SubItems[1].Text.Length > 0);
            });
            Assert.True(shown);
        }

        [Fact]
        public void FocusLimitsDialogShowsTheDeviceLimits()
        {
            double min = double.NaN, max = double.NaN;
            bool shown;
            using (Dialog.DismissMessageBoxes(new System.Collections.Generic.List<string>()))
            {
                shown = Dialog.Inspect<FocusLimitsForm>(() => _dev.UI.ShowFocusLimitsFormModal(), f =>
                    double.TryParse(Dialog.Find<TextBox>(f, "txtMin").Text, out min) & double.TryParse(Dialog.Find<TextBox>(f, "txtMax").Text, out max));
            }
            Assert.True(shown);
            Assert.True(max > min);
        }

        [Fact]
        public void PreferencesDialogShowsTheSessionPreferences()
        {
            bool shown = Dialog.Inspect<PreferencesForm>(() => _dev.UI.ShowPreferencesModal(), f =>
            {
                var quality = Dialog.Find<TextBox>(f, "txtQualOnAutofocus");
                return quality != null && quality.Text == _dev.Controller.Session.Prefs.QualityThresholdOnAutofocus.ToString("F0");
            });
            Assert.True(shown);
        }

        [Fact]
        public void UserLevelDialogRefusesAWrongPassword()
        {
            UserLevel before = _dev.Controller.Session.CurrentUserLevel;
            var messages = new System.Collections.Generic.List<string>();
            using (Dialog.DismissMessageBoxes(messages))
            {
                Dialog.Inspect<UserLevelForm>(() => _dev.UI.ShowChangeUserLevelModal(), f =>
                {
                    Dialog.Find<RadioButton>(f, "radioAdvanced").Checked = true;
                    Dialog.Find<TextBoxBase>(f, "txtPwdAdvanced").Text = "not the password";
                    f.BeginInvoke(new Action(() => Dialog.Find<Button>(f, "btnChange").PerformClick()));
                    return messages.Count > 0;
                });
            }
            Assert.NotEmpty(messages);
            Assert.Equal(before, _dev.Controller.Session.CurrentUserLevel);
            Assert.NotEqual(UserLevel.Advanced, _dev.Controller.Session.CurrentUserLevel);
        }

        [Fact]
        public void SelfTestDialogRunsTheSelfTest()
        {
            AlbeNex.LR.Controller.ISelfTestResults r;
            _dev.UI.ShowSelfTestModal(true, false, out r);
            Assert.NotNull(r);
            Assert.Equal(AlbeNex.LR.Controller.SelfTestResultsState.Final, r.CurrentState);
        }

        [Fact]
        public void ShowChartOpensTheChartOnTheHostWindow()
        {
            _dev.UI.ShowChart("Linearity");
            Application.DoEvents();
            Form chart = _dev.UI.FindChartNamed("Linearity");
            Assert.NotNull(chart);
            Assert.True(chart.Visible);
            _dev.UI.HideChart("Linearity");
            Assert.Null(_dev.UI.FindChartNamed("Linearity"));
        }

        [Fact]
        public void VideoWindowGivesFramesOfTheCaptureResolution()
        {
            using (var panel = new Panel { Parent = _dev.Host })
            {
                _dev.UI.ShowVideoWindow(panel.Handle, false, false, "");
                try
                {
                    Assert.True(_dev.UI.IsVideoOn);
                    _dev.UI.SetVideoResolution320x240();
                    int width = 0, height = 0;
                    _dev.UI.GetVideoResolution(ref width, ref height);
                    using (System.Drawing.Bitmap frame = _dev.UI.GetFrameFromVideo(true))
                    {
                        Assert.Equal(new System.Drawing.Size(320, 240), frame.Size);
                        Assert.Equal(new System.Drawing.Size(width, height), frame.Size);
                    }
                    int devices = -1;
                    Assert.True(Dialog.Inspect<VideoSourceSelectForm>(() => _dev.UI.ShowSelectVideoDeviceModal(false), f =>
                    {
                        devices = f.Controls.OfType<ComboBox>().Single().Items.Count;
                        return true;
                    }));
                    Assert.Equal(_dev.UI.GetVideoDeviceNames().Count, devices);
                }
                finally
                {
                    _dev.UI.StopVideo();
                }
            }
            Assert.False(_dev.UI.IsVideoOn);
        }

        [Fact]
        public void CalibrationWizardStepsThroughItsPages()
        {
            _dev.UI.ShowCalModal();
            CalibrationForm form = Application.OpenForms.OfType<CalibrationForm>().Single();
            try
            {
                // the settings page first reads the device's compensation config (the other pages' limits)
                DateTime end = DateTime.Now.AddSeconds(10);
                while (form.Data.Measurements.CompensationCfg == null && DateTime.Now < end) Application.DoEvents();
                TreeView tree = Dialog.Find<TreeView>(form, "treeViewCal");
                Panel panel = Dialog.Find<Panel>(form, "panelCtrl");
                var pages = new System.Collections.Generic.List<Type>();
                foreach (TreeNode node in Flatten(tree.Nodes))
                {
                    tree.SelectedNode = node;
                    Application.DoEvents();
                    Control page = panel.Controls.Cast<Control>().FirstOrDefault(c => c.Visible);
                    if (page != null) pages.Add(page.GetType());
                }
                Assert.Equal(new[] { typeof(CalSettingsCtrl), typeof(CalLinearizationCtrl), typeof(CalSelfTestCtrl), typeof(CalEnvironmentCtrl), typeof(CalMeasurementCtrl), typeof(CalEnvironmentCtrl), typeof(CalCalculationCtrl) },
                    pages.Distinct().Count() == pages.Count ? pages.ToArray() : pages.Where((t, i) => i == 0 || t != pages[i - 1]).ToArray());
            }
            finally
            {
                form.Close();
            }
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in Flatten(n.Nodes)) yield return c;
            }
        }

        [Fact]
        public void SelectHostDialogListsTheAnnouncedHostAndConnectsToIt()
        {
            // the device serves one client at a time: the fixture's UI lets go and connects through the list
            _dev.Controller.Session.Connection.Disconnect();
            System.Threading.Thread.Sleep(500);
            bool connected = false;
            using (new HostSimSetting("BroadcastAddress", "127.0.0.1"))
            using (Dialog.DismissMessageBoxes(new System.Collections.Generic.List<string>()))
            {
                _dev.Simulator.StartBroadcaster();
                try
                {
                    Dialog.Inspect<SelectHostForm>(() => connected = _dev.UI.ConnectDlg(), f =>
                    {
                        Dialog.Find<RadioButton>(f, "radioBtnFromList").Checked = true;
                        ListViewItem row = Dialog.Find<HostsListViewCtrl>(f, "hostsCtrl").Controls.OfType<ListView>().Single().Items
                            .Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[2].Text == _dev.Server.Port.ToString() && i.SubItems[3].Text == "Available");
                        if (row != null) row.Selected = true;
                        return row != null;
                    }, f => Dialog.Find<Button>(f, "btnConnect").PerformClick());
                }
                finally
                {
                    _dev.Simulator.StopBroadcaster();
                }
            }
            Assert.True(connected);
            Assert.True(_dev.Controller.Session.Connection.Connected);
        }

        [Fact]
        public void BeamPositionDialogShowsTheBeamAndFollowsItsMove()
        {
            string title = null, shown = null;
            Dialog.Inspect<BeamPositionForm>(() => _dev.UI.ShowBeamPositionFormModal(), f =>
            {
                TextBox az = Dialog.Find<TextBox>(f, "txtAz");
                if (title == null && az.Enabled && az.Text.Length > 0)
                {
                    // the device's position is shown: move the beam from the dialog, then read it back
                    title = f.Text;
                    az.Text = "0.1";
                    Dialog.Find<TextBox>(f, "txtEl").Text = "-0.05";
                    Dialog.Find<TextBox>(f, "txtRange").Text = "3";
                    Dialog.Find<Button>(f, "btnApply").PerformClick();
                }
                else if (title != null && shown == null && az.Enabled)
                {
                    shown = "";
                    Dialog.Find<Button>(f, "btnGetPos").PerformClick();
                }
                else if (shown != null && az.Enabled)
                {
                    shown = az.Text;
                }
                return !string.IsNullOrEmpty(shown);
            });
            Assert.Equal("Beam Position", title);
            Assert.Equal(0.1, double.Parse(shown), 6);
        }

        [Fact]
        public void StareDialogShowsTheStatisticsOfTheDevicesSamplesUntilStopped()
        {
            // the beam is moved first: the stare's samples are taken where it stands
            var position = new System.Threading.ManualResetEventSlim();
            double range = double.NaN;
            EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>> onPosition = (s, e) =>
            {
                if (Math.Abs(e.Txn.Az - 0.2) < 1e-6) { range = e.Txn.Range; position.Set(); }
            };
            var stared = new System.Threading.ManualResetEventSlim();
            EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMeasure>> onStare = (s, e) => stared.Set();
            _dev.Controller.OnPosition += onPosition;
            _dev.Controller.OnMeasuredStare += onStare;
            string stats = null;
            bool stopped = false;
            try
            {
                _dev.Controller.MoveTo(0.2, -0.1);
                Assert.True(position.Wait(10000));
                Dialog.Inspect<StareForm>(() => _dev.UI.ShowStareModal(), f =>
                {
                    Button start = f.Controls.OfType<Button>().First(b => b.Text == "Start" || b.Text == "Stop");
                    if (stats == null && start.Text == "Start")
                    {
                        stats = "";
                        start.PerformClick();
                    }
                    else if (stats == "" && f.SampleCount >= 200)
                    {
                        start.PerformClick();
                        stats = f.Controls.OfType<Label>().First().Text;
                    }
                    else if (stats != "")
                    {
                        stopped = stared.IsSet;
                    }
                    return stopped;
                });
            }
            finally
            {
                _dev.Controller.OnPosition -= onPosition;
                _dev.Controller.OnMeasuredStare -= onStare;
            }
            // Samples: n / Range: mean r, sd s / Quality: mean q
            var m = System.Text.RegularExpressions.Regex.Match(stats ?? "", @"Samples: (\d+)\s+Range: mean ([\d.]+), sd \S+\s+Quality: mean ([\d.]+)");
            Assert.True(m.Success, stats);
            Assert.True(int.Parse(m.Groups[1].Value) > 0);
            Assert.Equal(range, double.Parse(m.Groups[2].Value), 3);
            double quality = double.Parse(m.Groups[3].Value);
            Assert.InRange(quality, 90, 100);
            // Stop ended it: the stare's measure reply came
            Assert.True(stared.IsSet);
        }

        [Fact]
        public void FirmwareUpdateWhoseFirmwareCannotBeWrittenIsNotInstalled()
        {
            // the prompts are closed unanswered (not No): update, then go on without the backup that no FTP side
            // answers; no firmware cab is embedded in this build, so the firmware file cannot be written
            var args = new AlbeNex.LR.Comm.FWCompatibilityErrorArgs(new FirmwareVersion(ScannerType.MV430, 8, 0, 0, FirmwareReleaseType.Release),
                new FirmwareVersion(ScannerType.MV430, 8, 1, 0, FirmwareReleaseType.Release));
            var messages = new System.Collections.Generic.List<string>();
            bool installShown;
            using (Dialog.DismissMessageBoxes(messages))
            {
                installShown = Dialog.Inspect<InstallProgressForm>(() => typeof(ClrUI).GetMethod("OnFWCompatibilityError",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(_dev.UI, new object[] { _dev.Controller.Session, args }), f => true);
            }
            Assert.False(installShown);
            Assert.Equal(DialogResult.Abort, args.Result);
            Assert.Contains(messages, m => m.EndsWith(AlbeNex.LR.UI6.Properties.Resources.InstallError));
        }

        [Fact]
        public void LinearizationDialogGivesTheDeviceLinearity()
        {
            double linearity = _dev.UI.ShowLinearizationFormModal(true);
            Assert.False(double.IsNaN(linearity));
        }
    }
}
