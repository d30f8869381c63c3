// Stand-in for the SNMP power relay (a network power switch) that powers the calibration rail's
// Aries drive; AlbeNex.LR.ToolkitUI6 AriesMeasurement.ResetRailPower sets its outlet object
// 1.3.6.1.4.1.1620.1.1.1.1.0 to 2 ("reboot"). It answers SNMPv1 Get and Set requests for that one
// object with the community it was started with: a Set to 2 power-cycles the outlet (the state
// goes 2 for a moment, then back to 1 = on); any other object gets noSuchName.
//
//   mono PowerRelay.exe [--bind 127.0.0.1] [--port 161] [--community NAME] [--once]
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SnmpSharpNet;

namespace PowerRelayStandIn
{
    public static class PowerRelay
    {
        public const string OutletOid = "1.3.6.1.4.1.1620.1.1.1.1.0";

        public static int Main(string[] args)
        {
            var bind = IPAddress.Loopback;
            int port = 161;
            string community = "SNMP_COMMUNITY_PLACEHOLDER";
            bool once = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--bind": bind = IPAddress.Parse(args[++i]); break;
                    case "--port": port = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--community": community = args[++i]; break;
                    case "--once": once = true; break;
                    default:
                        Console.Error.WriteLine("usage: PowerRelay [--bind ADDR] [--port N] [--community NAME] [--once]");
                        return 2;
                }
            }

            int outlet = 1;
            using (var udp = new UdpClient(new IPEndPoint(bind, port)))
            {
                Console.WriteLine($"power relay on {bind}:{port}");
                do
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    SnmpV1Packet request;
                    try
                    {
                        request = SnmpV1Packet.Decode(udp.Receive(ref from));
                    }
                    catch (SnmpException ex)
                    {
                        Console.Error.WriteLine("relay: " + ex.Message);
                        continue;
                    }

                    // SNMPv1 agents stay silent towards a wrong community.
                    if (request.Community.ToString() != community)
                        continue;

                    var response = new Pdu(PduType.Response) { RequestId = request.Pdu.RequestId };
                    for (int i = 0; i < request.Pdu.VbList.Count; i++)
                    {
                        var vb = request.Pdu.VbList[i];
                        if (vb.Oid.ToString() != OutletOid)
                        {
                            response.ErrorStatus = 2; // noSuchName
                            response.ErrorIndex = i + 1;
                        }
                        else if (request.Pdu.Type == PduType.Set && vb.Value is Integer32 value)
                        {
                            if (value.Value == 2)
                            {
                                Console.WriteLine("outlet power-cycled");
                                outlet = 1;
                            }
                            else
                            {
                                outlet = value.Value;
                                Console.WriteLine($"outlet set to {outlet}");
                            }
                        }

                        response.VbList.Add(vb.Oid, vb.Oid.ToString() == OutletOid ? new Integer32(outlet) : new Null());
                    }

                    var bytes = new SnmpV1Packet { Version = request.Version, Community = request.Community, Pdu = response }.Encode();
                    udp.Send(bytes, bytes.Length, from);
                }
                while (!once);
            }

            return 0;
        }
    }
}
