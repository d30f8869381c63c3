/*
 * Simulated ClrHost, built either with port 8000 or with a caller-given address, name, port and
 * type flags, whose free and busy flags can later be switched.
 */
using System.Net;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;

namespace Simulator6
{
    internal class Host : ClrHost
    {
        public Host() : base(true)
        {
            Port = 8000;
            Status = HostType.HOST_ALWAYS_ONLY | HostType.SIMULATED;
        }

        public Host(IPAddress addr, int port, string hostName, HostType t) : base(true)
        {
            // Passing IPAddress.Any, or a null name below, keeps whatever value the base
            // constructor set.
            if (addr != IPAddress.Any)
            {
                IPAddr = addr;
            }

            if (hostName != null)
            {
                HostName = hostName;
            }

            Port = port;
            Status = HostType.ACS_SURFACE | t | HostType.SIMULATED;
        }

        public void SetAvailability(bool available)
        {
            if (available)
            {
                // Clearing the other flag first keeps FREE and BUSY exclusive, and all other
                // Status bits stay as they are.
                Status &= ~HostType.ACS_BUSY;
                Status |= HostType.ACS_FREE;
            }
            else
            {
                Status &= ~HostType.ACS_FREE;
                Status |= HostType.ACS_BUSY;
            }
        }
    }
}
