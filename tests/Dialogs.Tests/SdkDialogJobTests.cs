using System;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.UI6;
using HostSim.Tests;
using Xunit;

namespace Dialogs.Tests
{
    /// <summary>
    /// Dialog jobs of the SDK run through ClrUI against HostSim: connecting to a host picked from the
    /// announced hosts, the beam position, the linearization.
    /// </summary>
    public class SdkDialogJobTests : IClassFixture<DeviceFixture>
    {
        private readonly DeviceFixture _dev;

        public SdkDialogJobTests(DeviceFixture dev)
        {
            _dev = dev;
            Assert.True(dev.Connected, "ClrUI.Connect to HostSim");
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
        public void LinearizationDialogGivesTheDeviceLinearity()
        {
            double linearity = _dev.UI.ShowLinearizationFormModal(true);
            Assert.False(double.IsNaN(linearity));
        }
    }
}
