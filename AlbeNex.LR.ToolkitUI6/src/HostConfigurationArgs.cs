/*
 * Holds the options for one host configuration job as public fields with no logic: a file utility,
 * host scripts, connection state, and switches for IP address, netmask, node number, date/time and
 * reboot, each with its new value where one applies.
 */
using System.Windows.Forms;
using System.Drawing.Printing;

using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI;

namespace AlbeNex.LR.ToolkitUI6
{
    class HostConfigurationArgs
    {
        public HostFileUtility FileUtility;
        public AlbeNex.LR.UI6.HostScripts Scripts;
        public bool Connected;
        public bool AdjustIPAddress;
        public bool AdjustIPAddressbyReplacement;
        public System.Net.IPAddress OldIPAddress;
        public System.Net.IPAddress NewIPAddress;
        public bool AdjustNetMask;
        public bool RemoveNetMask;
        public System.Net.IPAddress NewNetMask;
        public bool AdjustNodeNumber;
        public bool AdjustDateTime;
        public bool Reboot;
        /// <summary>
        /// Both node numbers start at -1 rather than 0; every other field keeps its type's default
        /// (false or null) until a caller sets it.
        /// </summary>
        public int OldNodeNumber = -1;
        public int NewNodeNumber = -1;

    }
}
