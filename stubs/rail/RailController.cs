// Stand-in for the range-calibration rail controller, the lab computer program that drives the
// interferometer rail for the toolkit's range calibration (RangeCalForm's "Auto Measure", TCP port
// 2345 on the interferometer automation host). Neither it nor the rail can be had here. Protocol,
// as RangeCalForm speaks it: for each target n = 1, 2, ... the controller moves the carriage to the
// target, sends n as ASCII digits and waits until the toolkit, having measured, sends n back; after
// the last target it sends 100. The carriage position (mm) is written to
// $TMPDIR/albenex-calibration-rail.pos, where the interferometer stand-in (stubs/keysight) reads it.
//
//   mono RailController.exe [--bind 127.0.0.1] [--port 2345] [--targets 5] [--step-mm 500] [--once]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RailStandIn
{
    public class RailController
    {
        public const int EndOfRun = 100;

        private readonly TcpListener _listener;

        public RailController(IPAddress bind, int port, int targets, double stepMillimetres)
        {
            if (targets < 1 || targets >= EndOfRun)
                throw new ArgumentOutOfRangeException(nameof(targets), "1 to 99 targets");
            Targets = targets;
            StepMillimetres = stepMillimetres;
            _listener = new TcpListener(bind, port);
        }

        public int Targets { get; }

        public double StepMillimetres { get; }

        /// <summary>The port listened on (useful when 0 was asked for).</summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>Targets acknowledged in the last run.</summary>
        public int Acknowledged { get; private set; }

        public static string CarriageFile => Path.Combine(Path.GetTempPath(), "albenex-calibration-rail.pos");

        public void Start() => _listener.Start();

        public void Stop() => _listener.Stop();

        /// <summary>Serves one toolkit connection: one run over all targets.</summary>
        public void ServeOne()
        {
            using (var client = _listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            {
                Acknowledged = 0;
                for (int n = 1; n <= Targets; n++)
                {
                    MoveCarriage((n - 1) * StepMillimetres);
                    Send(stream, n);
                    var reply = Receive(stream);
                    if (reply != n)
                    {
                        Console.Error.WriteLine($"rail: expected acknowledgement {n}, got {(reply.HasValue ? reply.ToString() : "nothing")}; run stopped");
                        return;
                    }

                    Acknowledged = n;
                }

                Send(stream, EndOfRun);
            }
        }

        private static void MoveCarriage(double millimetres)
        {
            File.WriteAllText(CarriageFile, millimetres.ToString("R", CultureInfo.InvariantCulture));
            // The carriage takes a moment to settle before the target is announced.
            Thread.Sleep(200);
        }

        private static void Send(NetworkStream stream, int value)
        {
            var bytes = Encoding.ASCII.GetBytes(value.ToString(CultureInfo.InvariantCulture));
            stream.Write(bytes, 0, bytes.Length);
        }

        private static int? Receive(NetworkStream stream)
        {
            var buffer = new byte[32];
            int read = stream.Read(buffer, 0, buffer.Length);
            if (read == 0)
                return null;
            return int.TryParse(Encoding.ASCII.GetString(buffer, 0, read).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : null;
        }

        public static int Main(string[] args)
        {
            var bind = IPAddress.Loopback;
            int port = 2345, targets = 5;
            double step = 500.0;
            bool once = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--bind": bind = IPAddress.Parse(args[++i]); break;
                    case "--port": port = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--targets": targets = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--step-mm": step = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--once": once = true; break;
                    default:
                        Console.Error.WriteLine("usage: RailController [--bind ADDR] [--port N] [--targets N] [--step-mm MM] [--once]");
                        return 2;
                }
            }

            var rail = new RailController(bind, port, targets, step);
            rail.Start();
            Console.WriteLine($"rail controller on {bind}:{rail.Port}, {targets} targets {step} mm apart");
            do
            {
                try
                {
                    rail.ServeOne();
                    Console.WriteLine($"run done: {rail.Acknowledged} of {targets} targets measured");
                }
                catch (IOException ex)
                {
                    Console.Error.WriteLine("rail: " + ex.Message);
                }
            }
            while (!once);

            rail.Stop();
            return 0;
        }
    }
}
