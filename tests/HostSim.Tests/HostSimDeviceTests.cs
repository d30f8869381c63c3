using System.IO;
using System.Linq;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using Simulator;
using Xunit;

namespace HostSim.Tests
{
    /// <summary>
    /// One request and its answer per message family, sent by a Comm6 client to Simulator6
    /// through the HostSim Server on loopback.
    /// </summary>
    [Collection("HostSim registry")]
    public class HostSimDeviceTests : IClassFixture<SimulatorFixture>
    {
        private readonly SimulatorFixture _fixture;
        private readonly Comm6Client _client;

        public HostSimDeviceTests(SimulatorFixture fixture)
        {
            _fixture = fixture;
            _client = fixture.Client;
        }

        [Fact]
        public void VersionAndScannerInfo_AreTheSimulatedDevices()
        {
            var info = _client.Request(new TxnClrScannerInfo { ClrCode = ClrCode.GET_VERSION }) as ITxnClrScannerInfo;
            var version = _client.Request(new TxnVersion { ClrCode = ClrCode.GET_LASER_VERSION }) as ITxnVersion;

            Assert.NotNull(info);
            Assert.Equal(ScannerType.MV430, info.ScannerType);
            Assert.NotNull(version);
            Assert.Equal(6u, version.MajorVersion);
        }

        [Fact]
        public void GetConfiguration_OfATypeTheDeviceLacks_IsAnsweredAsFailed()
        {
            var reply = _client.Request(new TxnClrConfiguration(ConfigType.ScannerMotionControl) { ClrCode = ClrCode.GET_CONFIGURATION });

            Assert.NotNull(reply);
            Assert.False(reply.Success);
        }

        [Fact]
        public void MoveThenGetPosition_ReportsTheNewPosition()
        {
            var move = new TxnClrPosition(ClrCode.MOVE);
            move.Set(3.0, 0.2, 0.1);
            var moved = _client.Request(move) as ITxnClrPosition;
            var pos = _client.Request(new TxnClrPosition(ClrCode.GET_POSITION)) as ITxnClrPosition;

            Assert.NotNull(moved);
            Assert.NotNull(pos);
            Assert.Equal(3.0, pos.Range, 6);
            Assert.Equal(0.2, pos.Az, 6);
            Assert.Equal(0.1, pos.El, 6);
        }

        [Fact]
        public void MeasureToolingBall_MeasuresAtTheRequestedPoint()
        {
            var measure = new TxnClrMeasure(ClrCode.MEASURE, TargetType.TOOLING_BALL) { Range1 = 2.5, Az1 = -0.1, El1 = 0.05 };
            var result = _client.Request(measure) as ITxnClrMeasure;

            Assert.NotNull(result);
            Assert.True(result.Success);
            Assert.Equal(2.5, result.Range1, 6);
            Assert.Equal(-0.1, result.Az1, 6);
            Assert.InRange(result.Quality, 50, 75);
        }

        [Fact]
        public void ScanMetrology_StreamsPointsThenCompletes()
        {
            var scan = new TxnClrScan { ClrCode = ClrCode.SCAN_METROLOGY, Range1 = 2, Az1 = 0, El1 = 0, Range2 = 2, Az2 = 0.01, El2 = 0, Freq = 0.005 };
            var done = _client.Request(scan);
            var data = _client.WaitFor(t => t is ITxnClrScanData, 1000) as ITxnClrScanData;

            Assert.NotNull(done);
            Assert.True(done.Success);
            Assert.NotNull(data);
            Assert.Equal(2.0, data.ScanData.Last().Point.Range, 6);
        }

        [Fact]
        public void HomeAxis_IsAnswered()
        {
            var home = _client.Request(new TxnClrHomeAxis(AxisType.AZIMUTH) { ClrCode = ClrCode.HOME_AXIS });

            Assert.NotNull(home);
            Assert.True(home.Success);
        }

        [Fact]
        public void ReadEnvironment_GivesTheSimulatedValues()
        {
            var env = _client.Request(new TxnUnknown(ClrCode.READ_ENV)) as ITxnClrEnvironment;

            Assert.NotNull(env);
            Assert.Equal(1010, env.AirPressure, 6);
            Assert.Equal(20, env.TemperatureAir, 6);
        }

        [Fact]
        public void GetConfiguration_ReturnsTheDevicesDspSettings()
        {
            var ids = _client.Request(new TxnConfigIds { ClrCode = ClrCode.GET_CONFIG_IDS }) as ITxnConfigIds;
            var cfg = _client.Request(new TxnClrConfiguration(ConfigType.DspParms) { ClrCode = ClrCode.GET_CONFIGURATION }) as ITxnClrConfiguration;

            Assert.NotNull(ids);
            Assert.Contains(ids.ConfigIds, c => c.Id == ConfigType.DspParms);
            Assert.NotNull(cfg);
            Assert.Contains("DSP Settings", cfg.ConfigData.ToString());
        }

        [Fact]
        public void SettingsFromAFolder_AreServedAfterLoading()
        {
            var request = new TxnClrConfiguration(ConfigType.DspParms) { ClrCode = ClrCode.GET_CONFIGURATION };
            string dsp = (_client.Request(request) as ITxnClrConfiguration).ConfigData.ToString();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "dspparms.cfg"), dsp.Replace("132", "77"));
            SystemSettings saved = SystemSettingsHandler.LoadSystemSettings();
            SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();
            settings.SettingsLocation = folder;
            settings.G4SettingsType = SystemSettingsType.Folder;
            try
            {
                SystemSettingsHandler.SaveSystemSettings(settings);
                _fixture.Simulator.LoadConfigMgr();
            }
            finally
            {
                SystemSettingsHandler.SaveSystemSettings(saved);
                Directory.Delete(folder, true);
            }

            var loaded = _client.Request(new TxnClrConfiguration(ConfigType.DspParms) { ClrCode = ClrCode.GET_CONFIGURATION }) as ITxnClrConfiguration;
            Assert.Matches(@"Decimation\s+77\s", loaded.ConfigData.ToString());
        }

        [Fact]
        public void HostNameOnFirmware6_IsRefusedAsTheDevicesError()
        {
            var reply = _client.Request(new TxnClrHostName { ClrCode = ClrCode.GET_HOSTNAME });

            Assert.NotNull(reply);
            Assert.False(reply.Success);
        }

        [Fact]
        public void TrackTape_Completes_WithWideSpacingAndWithEndsFarApartInRange()
        {
            using (var device = new SimulatorFixture())
            {
                var wide = new TxnClrMeasureTape(ClrCode.MEASURE, TargetType.TAPE) { Range1 = 2, Range2 = 2, Az2 = 0.01, MaxSpacing = 0.6f };
                var farApart = new TxnClrMeasureTape(ClrCode.MEASURE, TargetType.TAPE) { Range1 = 2, Range2 = 4 };

                Assert.True(device.Client.Request(wide)?.Success);
                Assert.True(device.Client.Request(farApart)?.Success);
            }
        }

        [Fact]
        public void SigProcSetTwice_ReportsTheLastPrimarySignal()
        {
            using (var device = new SimulatorFixture())
            {
                // The reply to a read comes back marked as a set.
                var sigProc = (TxnClrSigProc)device.Client.Request(new TxnClrSigProc());
                sigProc.PrimarySignal = SignalType.SIG_2;
                device.Client.Request(sigProc);
                sigProc.PrimarySignal = SignalType.SIG_1;
                device.Client.Request(sigProc);

                var read = device.Client.Request(new TxnClrSigProc()) as ITxnClrSigProc;
                Assert.Equal(SignalType.SIG_1, read.PrimarySignal);
            }
        }

        [Fact]
        public void AHostConnectingAfterAnUnfinishedGroup_IsAnswered()
        {
            using (var device = new SimulatorFixture())
            {
                device.Client.Send(new TxnUnknown(ClrCode.GroupBegin));
                device.Client.Dispose();

                using (var client = new Comm6Client(device.Server.Port))
                    Assert.NotNull(client.Request(new TxnClrScannerInfo { ClrCode = ClrCode.GET_VERSION }));
            }
        }
    }
}
