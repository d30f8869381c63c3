/*
 * Reports the remote end of the controller's session connection, or a placeholder end point and a
 * null host name while the connection is down.
 */
using AlbeNex.LR.Controller;
using System;
using System.Net;

namespace AlbeNex.LR.API
{
    public class LRConnectionInfo
    {
        private IClrController IController { get; set; }

        internal LRConnectionInfo(IClrController controller)
        {
            IController = controller;
        }

        public IPEndPoint EndPoint
        {
            get
            {
                // When not connected, the connection's end point is never read; IPAddress.None
                // with port 0 stands in.
                if (!IController.Session.Connection.Connected)
                    return new IPEndPoint(IPAddress.None, 0);
                System.Net.IPEndPoint sysEndPoint = IController.Session.Connection.ConnectedEndPoint;
                // A new end point is built from the address and port, so callers get their own
                // object rather than the connection's.
                return new System.Net.IPEndPoint(sysEndPoint.Address, sysEndPoint.Port); 
            }
        }

        public String HostName
        {
            get 
            {
                if (!IController.Session.Connection.Connected)
                    return null;
                return IController.Session.Connection.GetConnectedHostName(true);
            }
        }
    }
}
