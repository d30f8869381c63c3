using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using Xunit;

namespace Sdk.Tests
{
    /// <summary>
    /// Generation-6 configuration files and transaction framing (AlbeNex.LR.Core6, AlbeNex.LR.Comm6).
    /// </summary>
    public class Gen6CoreCommTests
    {
        private static readonly FirmwareVersion Fw10 = new FirmwareVersion(ScannerType.MV430, 10, 5, 3, FirmwareReleaseType.Release);

        [Fact]
        public void TargetFileLoadsThroughTheLoaderTable()
        {
            var cfg = new CfgGeneric(ConfigType.Surface, Fw10);
            cfg.FromString("CfgName \"Surface\"\n[DSP Parameters]\nDecimation 132\n[Scanner Parameters]\nAngleTolerance 1.745e-006\n[Other]\nStray 1\n");

            Assert.Equal("132", cfg["DSP Parameters", "Decimation"]);
            Assert.Equal("1.745e-006", cfg["Scanner Parameters", "AngleTolerance"]);
            // Entries the loader does not define are dropped.
            Assert.False(cfg.HasEntry("Other", "Stray"));
        }

        [Fact]
        public void ConfigCheckerClearBitFixClearsOnlyTheRuleBits()
        {
            var cfg = new CfgGeneric(ConfigType.CFG_SUPERVISOR, Fw10);
            cfg["", "TaskFilter"] = "0x0000000F";
            var context = new AlbeNex.LR.Controller6.ConfigChecker.ConfigCheckerContext();
            context.LRConfigs[ConfigType.CFG_SUPERVISOR] = cfg;
            var rule = new AlbeNex.LR.Controller6.ConfigChecker.ConfigCheckerRule
            {
                ConfigFile = ConfigType.CFG_SUPERVISOR, SectionName = "", EntryName = "TaskFilter", Index = -1,
                Operator = AlbeNex.LR.Controller6.ConfigChecker.ConfigCheckerRule.RuleOperator.BitClear,
                RuleValue = "0x00000003", RecommendedValue = "{CLEARBIT}"
            };
            AlbeNex.LR.Controller6.ConfigChecker.ConfigCheckerRuleResult result;
            rule.Check(context, out result);
            string message;
            rule.Fix(out message);

            Assert.Equal("0x0000000C", cfg["", "TaskFilter"]);
        }

        [Fact]
        public void ConfigTypeWithoutDefinitionIsRefused()
        {
            Assert.Throws<MException>(() => new CfgGeneric(ConfigType.ZoomCalc, Fw10));
        }

        [Fact]
        public void ScannerInfoXmlDecidesTheFirmwareVersion()
        {
            var info = new TxnClrScannerInfo
            {
                ScannerType = ScannerType.MV430,
                FeaturesXml = "<ScannerInfo><FirmwareVersion><Major type=\"Int32\">8</Major><Minor type=\"Int32\">2</Minor>" +
                              "<Revision type=\"Int32\">1</Revision></FirmwareVersion></ScannerInfo>"
            };
            var version = new TxnVersion(6, 0, 0, FirmwareReleaseType.Release);

            var stream = new MemoryStream();
            foreach (ITxn txn in new ITxn[] { info, version })
            {
                byte[] bytes = new ClrTransaction(txn).ToBytes();
                stream.Write(bytes, 0, bytes.Length);
            }
            stream.Position = 0;
            var parser = new TransactionParser(new FirmwareVersion());
            parser.Stream = stream;
            while (stream.Position < stream.Length)
                parser.DataAvailable();

            Assert.Equal(8u, parser.FirmwareVersion.Major);
            Assert.Equal(2u, parser.FirmwareVersion.Minor);
        }

        [Fact]
        public void CompensationXmlFromSixHarmonicFirmwareKeepsTheNinthHarmonicOnLoad()
        {
            var older = new CfgCompensation(new FirmwareVersion(ScannerType.MV430, 5, 1, 5, FirmwareReleaseType.Release));
            var newer = new CfgCompensation(Fw10);
            newer.A1_B9 = 2.5e-6;

            var xml = new StringWriter();
            using (XmlWriter xw = XmlWriter.Create(xml))
                older.XmlSerialize(xw);
            using (XmlReader xr = XmlReader.Create(new StringReader(xml.ToString())))
            {
                xr.MoveToContent();
                newer.XmlDeserialize(xr);
            }

            Assert.Equal(2.5e-6, newer.A1_B9, 12);
        }

        [Fact]
        public void ParameterFileThatCannotBeWrittenIsReported()
        {
            string path = Path.Combine(Path.GetTempPath(), "no-such-dir-" + Guid.NewGuid().ToString("N"), "Final.txt");
            Assert.ThrowsAny<Exception>(() => new TMapper().WriteEmbParamFile(path));
        }

        [Fact]
        public void ExtraOutsidePairSharesNoTargetWithTheReferencePair()
        {
            // Five balls along X at azimuth 0; the reference pair is 0 and 1. Ball 1 has the
            // lowest elevation, so a pair with it would score best.
            double[] el = { 0.0, -1.0, -0.5, -0.5, 0.0 };
            var pts = new ICalDriveFileMeasurement[el.Length];
            for (int i = 0; i < el.Length; i++)
                pts[i] = new CalDriveFileMeasurement { TargetType = TargetType.SmrSphere, Point = new AsiPoint3D(10.0 * i, 0, 0), Az = 0.0, El = el[i], Range = 10.0 };
            var comp = new CompOut { m_n1_d2 = 0, m_n2_d2 = 1 };

            Assert.Equal(0, CalCalc.EvaluateExtraOutside(pts, null, comp, 0));
            Assert.Equal(2, comp.m_n1_cm);
            Assert.Equal(3, comp.m_n2_cm);
        }

        [Fact]
        public void ConnectingElsewhereWhileAConnectIsPendingKeepsTheNewConnection()
        {
            // Two silent devices: each accepts both sockets but never sends the connect reply.
            TcpListener[] a = SilentDevice(), b = SilentDevice();
            var conn = new Connection { Parser = new TransactionParser(new FirmwareVersion()) };
            var opened = new AutoResetEvent(false);
            bool cancelled = false;
            conn.OnBeginConnectComplete += (s, e) => { if (e.ErrorOccurred) cancelled = true; else opened.Set(); };
            try
            {
                conn.BeginConnect((IPEndPoint)a[0].LocalEndpoint, "", 1000);
                Assert.True(opened.WaitOne(5000));
                conn.BeginConnect((IPEndPoint)b[0].LocalEndpoint, "", 10000);
                Assert.True(opened.WaitOne(5000));
                // The first attempt's 1 s timeout is past; the second one has 10 s.
                Thread.Sleep(2500);
                Assert.False(cancelled);
                Assert.Equal(b[0].LocalEndpoint, conn.ConnectedEndPoint);
            }
            finally
            {
                conn.Disconnect();
                foreach (TcpListener l in new[] { a[0], a[1], b[0], b[1] })
                    l.Stop();
            }
        }

        private static TcpListener[] SilentDevice()
        {
            for (int port = 18700; ; port += 2)
            {
                var send = new TcpListener(IPAddress.Loopback, port);
                var receive = new TcpListener(IPAddress.Loopback, port + 1);
                try
                {
                    send.Start();
                    receive.Start();
                    return new[] { send, receive };
                }
                catch (SocketException)
                {
                    send.Stop();
                    receive.Stop();
                }
            }
        }
    }
}
