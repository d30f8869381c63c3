using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace AlbeNex.LR.Toolkit
{
    /// <summary>
    /// Starts the Toolkit: main window, plug-ins, and the LR named by the LRHost/LRPort settings
    /// (or "Toolkit.exe host[:port]").
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var host = ConfigurationManager.AppSettings["LRHost"] ?? string.Empty;
            var port = int.Parse(ConfigurationManager.AppSettings["LRPort"] ?? "8000", CultureInfo.InvariantCulture);
            var timeout = int.Parse(ConfigurationManager.AppSettings["ConnectTimeoutMsec"] ?? "10000", CultureInfo.InvariantCulture);
            if (args.Length > 0)
            {
                var parts = args[0].Split(':');
                host = parts[0];
                if (parts.Length > 1)
                    port = int.Parse(parts[1], CultureInfo.InvariantCulture);
            }

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var folders = new[] { baseDir }.Concat((ConfigurationManager.AppSettings["PlugInFolders"] ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => Path.Combine(baseDir, f.Trim())));

            using (var form = new MainForm())
            {
                form.LoadPlugIns(new PlugInLoader().Load(folders));
                if (host.Length > 0)
                    // Connect once the message loop runs and the window is up.
                    form.Load += (s, e) => form.BeginInvoke(new Action(() => form.Connect(host, port, timeout)));
                Application.Run(form);
            }
        }
    }
}
