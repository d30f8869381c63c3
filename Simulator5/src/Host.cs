/*
 * Host is the simulator's ClrHost, created either with port 8000 or with a caller-given address,
 * name and port. Both constructors set the same initial Status, and SetAvailability then flips one
 * Status bit.
 */
using System.Net;

using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Comm;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Simulator5
{
    class Host : ClrHost
    {
        // ===========================================================================
        // Constructor
        // ===========================================================================
        public Host()
            : base(true)
        {
            // Without arguments only the port is chosen, here 8000; the address and host name are
            // not assigned here.
            Port = 8000;
            Status = (AlbeNex.LR.Comm.HostType)10;
        }
        public Host(IPAddress addr, int port, string hostName)
            : base(true)
        {
            // An addr of IPAddress.Any leaves IPAddr unassigned, and a null hostName leaves
            // HostName unassigned.
            if (addr != IPAddress.Any)
            {
                IPAddr = addr;
            }
            if (hostName != null)
            {
                HostName = hostName;
            }
            Port = port;
            Status = (AlbeNex.LR.Comm.HostType)10;
        }
        /// <summary>
        /// Set the host as available or not.
        /// </summary>
        /// <param name="available">Specify what mode we want to set the host.</param>
        public void SetAvailability(bool available)
        {
            // Availability is kept in the lowest Status bit: cleared means available and set means
            // unavailable, while all other bits stay unchanged.
            if (available)
            {
                Status &= ~(HostType)1;
                Status = Status;
                return;
            }
            Status &= ~(HostType)0;
            Status |= (HostType)1;
        }
    }
}
