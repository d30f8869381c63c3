using System;
using System.Diagnostics;
using System.IO;
using AlbeNex.LR.CabinetLib;
using LR.Tests.Shared;
using Xunit;

namespace FirmwareInstall.Tests
{
    /// <summary>
    /// LRFirmwareInstall.exe run as a process against the LR device stand-in (stubs/lrdevice, FTP on
    /// 127.0.0.1:21 and telnet on 127.0.0.1:23) serving an MV300G file system from a temp folder.
    /// </summary>
    public class FirmwareInstallTests : IDisposable
    {
        private static readonly string[] Models = { "mv300", "mv300m", "mv300g", "mv400" };
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lrfw-" + Guid.NewGuid().ToString("N"));
        private readonly string _fs;
        private readonly string _bin;

        public FirmwareInstallTests()
        {
            _fs = Path.Combine(_dir, "fs");
            _bin = Path.Combine(_fs, "root/mv300g/bin");
            Directory.CreateDirectory(Path.Combine(_bin, "settings/netinfo"));
            File.WriteAllText(Path.Combine(_bin, "dsp"), "old dsp");
            File.WriteAllText(Path.Combine(_bin, "DDC_FPGA_Ver11.rbf"), "x");
            File.WriteAllText(Path.Combine(_bin, "G3RangeDSP_N50.hex"), "x");
            File.WriteAllText(Path.Combine(_bin, "waveform-19.rbf"), "x");
            File.WriteAllText(Path.Combine(_bin, "settings/dspparms.cfg"),
                "[G3 Load Files]\nDDC_FPGA_File \"DDC_FPGA_Ver11.rbf\"\nWaveform_FPGA_File \"waveform-19.rbf\"\nDSP_Hex_File \"G3RangeDSP_N50.hex\"\n");
            File.WriteAllText(Path.Combine(_bin, "settings/environment.cfg"), "[ADC]\nAirPressure 0.18310547,0\n");
            File.WriteAllText(Path.Combine(_bin, "settings/netinfo/net.cfg"), "net");
            foreach (string model in Models)
            {
                MakeCab(model);
            }
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Install_UploadsTheModelsCabAndFixesTheSettings()
        {
            string output;
            using (new LrDeviceStandIn(_fs, "7.0.0"))
            {
                Assert.Equal(0, Run(out output, "-a:i", "127.0.0.1", Cab("mv300"), Cab("mv300m"), Cab("mv300g"), Cab("mv400")));
            }

            Assert.Contains("Finished upload!", output);
            Assert.Equal("mv300g dsp", File.ReadAllText(Path.Combine(_bin, "dsp")));
            Assert.True(File.Exists(Path.Combine(_bin, "tools/calib")));
            Assert.False(File.Exists(Path.Combine(_fs, "root/mv300g/log/old.log")));
            Assert.False(File.Exists(Path.Combine(_bin, "settings/MCMDB.db")));
            string dspparms = File.ReadAllText(Path.Combine(_bin, "settings/dspparms.cfg"));
            Assert.Contains("\"DDC_FPGA_Ver12.rbf\"", dspparms);
            Assert.Contains("\"waveform-1A.rbf\"", dspparms);
            Assert.Contains("\"G3RangeDSP_N51.hex\"", dspparms);
            Assert.Contains("375.000000000,762.500000000", File.ReadAllText(Path.Combine(_bin, "settings/environment.cfg")));
            Assert.False(Directory.Exists(Path.Combine(_bin, "settings/netinfo")));
            Assert.Equal("mv300g release notes", File.ReadAllText(Path.Combine(_dir, "data/Contoso Instruments/Laser Radar/Application/LREmbeddedReleaseNotes.txt")));
        }

        [Fact]
        public void Verify_PingsTheAddress()
        {
            string output;
            Assert.Equal(0, Run(out output, "-a:v", "127.0.0.1"));
            Assert.Contains("IP Address verified.", output);
        }

        [Fact]
        public void Install_RefusesAMissingCab()
        {
            string output;
            Assert.Equal(1, Run(out output, "127.0.0.1", Cab("mv300"), Path.Combine(_dir, "missing.cab"), Cab("mv300g"), Cab("mv400")));
            Assert.Contains("FIRMWARE INSTALL FAIL: Cab file not found. Aborting.", output);
        }

        [Fact]
        public void Install_RefusesACabForAnotherQnxVersion()
        {
            string output;
            using (new LrDeviceStandIn(_fs, "6.6.0"))
            {
                Assert.Equal(1, Run(out output, "127.0.0.1", Cab("mv300"), Cab("mv300m"), Cab("mv300g"), Cab("mv400")));
            }

            Assert.Contains("Incompatible Restore, Cabinet File Folder: mv300g and OS: Qnx66", output);
            Assert.Equal("old dsp", File.ReadAllText(Path.Combine(_bin, "dsp")));
            Assert.True(Directory.Exists(Path.Combine(_bin, "settings/netinfo")));
        }

        private string Cab(string model)
        {
            return Path.Combine(_dir, model + ".cab");
        }

        /// <summary>
        /// A firmware cabinet as the backup side writes them: entries stored under the device path.
        /// </summary>
        private void MakeCab(string model)
        {
            string root = "/root/" + model;
            string[][] entries =
            {
                new[] { root + "/bin/dsp", model + " dsp" },
                new[] { root + "/bin/DDC_FPGA_Ver12.rbf", "ddc" },
                new[] { root + "/bin/G3RangeDSP_N51.hex", "hex" },
                new[] { root + "/bin/waveform-1A.rbf", "wf" },
                new[] { root + "/bin/tools/calib", "tool" },
                new[] { root + "/release.doc", model + " release notes" },
                new[] { root + "/log/old.log", "log" },
                new[] { root + "/bin/settings/MCMDB.db", "db" },
            };
            string local = Path.Combine(_dir, "entry");
            CabOut cab = new CabOut();
            cab.Open(Cab(model));
            foreach (string[] entry in entries)
            {
                File.WriteAllText(local, entry[1]);
                cab.AddFile(local, entry[0]);
            }
            cab.Close();
        }

        private int Run(out string output, params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LRFirmwareInstall.exe");
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(_dir, "data");
            using (Process p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "installer did not end");
                return p.ExitCode;
            }
        }
    }
}
