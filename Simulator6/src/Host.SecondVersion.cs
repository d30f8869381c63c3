using System.Linq;
using System.Net;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;

namespace Simulator6
{
    /// <summary>
    /// A class to derive from ClrHost that manages access between the host and its clients.
    /// </summary>
    internal class Host : ClrHost
    {
        /// <summary>
        /// Uses port 8000 and keeps the base class's address and host name.
        /// </summary>
        public Host()
            : base(true)
        {
            Port = 8000;
            Status = HostType.Available | HostType.Independent;
        }

        public Host(IPAddress addr, int port, string hostName)
            : base(true)
        {
            // Passing IPAddress.Any or a null host name keeps the base class's value for that
            // setting.
            if (addr != IPAddress.Any)
                IPAddr = addr;

            if (hostName != null)
                HostName = hostName;

            Port = port;
            Status = HostType.Available | HostType.Independent;
        }

        /// <summary>
        /// A method to change the host's status to available or not available
        /// </summary>
        /// <param name="available">the new availability of the host</param>
        public void SetAvailability(bool available)
        {
            if (available)
            {
                Status &= ~HostType.Busy;
                Status |= HostType.Available;
            }
            else
            {
                // Going busy clears Available and sets Busy, so the two flags never stay set
                // together on this path.
                Status &= ~HostType.Available;
                Status |= HostType.Busy;
            }
        }
    }
}
