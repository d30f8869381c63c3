// Test helper, built into the test projects that need the LR's file system (FirmwareInstall, PlugIns, Toolkit).
using System;
using System.Diagnostics;
using System.IO;

namespace LR.Tests.Shared
{
    /// <summary>
    /// Starts stubs/lrdevice/lrdevice.py (FTP and telnet on 127.0.0.1:21/23) on a device file system; disposing
    /// stops it. Without a QNX version the stand-in answers with its own default.
    /// </summary>
    internal sealed class LrDeviceStandIn : IDisposable
    {
        private readonly Process _process;

        public LrDeviceStandIn(string root, string qnx)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/lrdevice/lrdevice.py")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            var psi = new ProcessStartInfo("/usr/bin/python3",
                "\"" + Path.Combine(dir, "stubs/lrdevice/lrdevice.py") + "\" --root \"" + root + "\"" + (qnx == null ? "" : " --qnx " + qnx))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            _process = Process.Start(psi);
            if (_process.StandardOutput.ReadLine() != "ready")
            {
                _process.WaitForExit();
                throw new InvalidOperationException("LR device stand-in did not start (ports 21/23 on 127.0.0.1 need root)");
            }
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
