using System;
using System.Threading.Tasks;
using AlbeNex.LR.API;

namespace SdkExample
{
    /// <summary>
    /// What an outside program does with the laser radar SDK: create a controller, connect (first,
    /// by mistake, to a port where nothing listens), read and move the position, measure a surface
    /// point and a tooling ball, read the environment, run a self test and disconnect.
    /// Usage: SdkExample [host] [port]   (defaults 127.0.0.1 8000, where HostSim listens)
    /// </summary>
    internal static class Program
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 8000;
            try
            {
                return Run(host, port).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed: " + ex.Message);
                return 1;
            }
        }

        private static async Task<int> Run(string host, int port)
        {
            LRController lr = LRControllerFactory.Create(ScannerType.MV430);
            try
            {
                // A harmless mistake the SDK checks for: nothing listens on this port.
                LRError wrong = lr.Connect(host, port + 40, TimeSpan.FromSeconds(5));
                Console.WriteLine("Connect to {0}:{1} (nothing there): {2} - {3}", host, port + 40, wrong, LRController.ErrorLookup(wrong));

                LRError err = lr.Connect(host, port, Timeout);
                Console.WriteLine("Connect to {0}:{1}: {2}", host, port, err);
                if (err != LRError.None)
                    return 1;
                Console.WriteLine("Scanner: {0}, firmware {1}", lr.HardwareInfo.ScannerType, lr.HardwareInfo.FirmwareVersion);

                AzElRange pos = await lr.GetPositionAsync(Timeout);
                Console.WriteLine("Position:        {0}", Format(pos));

                pos = await lr.MovePositionAsync(new AzElRange(0.25, -0.10, 4.0), Timeout);
                Console.WriteLine("Moved to:        {0}", Format(pos));

                AzElRangeQuality surface = await lr.MeasureSurfacePointAsync(Timeout);
                Console.WriteLine("Surface point:   {0} quality {1:F1}", Format(surface), surface.Quality);

                AzElRangeQuality ball = await lr.MeasureToolingBallAsync(0.0127, Timeout);
                Console.WriteLine("Tooling ball:    {0} quality {1:F1}", Format(ball), ball.Quality);

                var envDone = new TaskCompletionSource<LREnvironmentData>();
                lr.OnEnvironment += (s, e) => envDone.TrySetResult(e.EnvironmentData);
                lr.GetEnvironmentData();
                if (await Task.WhenAny(envDone.Task, Task.Delay(Timeout)) == envDone.Task)
                {
                    LREnvironmentData env = envDone.Task.Result;
                    Console.WriteLine("Environment:     air {0:F2} C, pressure {1:F1}, humidity {2:F1} %",
                        env.GetSensorValue(EnvironmentSensor.TemperatureAir),
                        env.GetSensorValue(EnvironmentSensor.AirPressure),
                        env.GetSensorValue(EnvironmentSensor.Humidity));
                }

                var self = await lr.SelfTestAsync(TimeSpan.FromSeconds(120));
                Console.WriteLine("Self test:       passed {0} (reference arm quality {1}, mirror offset {2}, mirror spread {3}, mirror quality {4}) {5}",
                    self.PassedOverall, self.PassedRefArmQuality, self.PassedMirrorOffsetDelta, self.PassedMirrorOffsetStdDev, self.PassedMirrorMeanQuality, self.ErrorMessage);

                lr.Disconnect();
                Console.WriteLine("Disconnected: {0}", !lr.IsConnected);
                return 0;
            }
            finally
            {
                try
                {
                    lr.Dispose();
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // Disposing closes the UI layer's WPF windows, and WPF cannot load under Mono.
                    Console.WriteLine("Dispose: " + ex.Message);
                }
            }
        }

        private static string Format(AzElRange p)
        {
            return string.Format("az {0:F6} el {1:F6} range {2:F6}", p.Az, p.El, p.Range);
        }
    }
}
