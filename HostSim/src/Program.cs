using System;
using System.Windows.Forms;

namespace HostSim
{
    static class Program
    {
        /// <summary>
        /// HostSim: the simulated LR device. Listens for a host on TCP 8000/8001 (or the next free
        /// pair) and announces itself by UDP broadcast on 9999/9998.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new HostSimForm());
        }
    }
}
