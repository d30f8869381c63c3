// Stand-in for the generation-11 LR head (a device): start it to give Comm11's Controller, Toolkit11 and LrAgent an
// LR to connect to. Usage: Lr11StandIn [address (default 127.0.0.1)] [device data (default lr11.json beside it)]
using System.Net;
using Microsoft.Extensions.Hosting;

namespace Lr11StandIn;

internal static class Program
{
    private static async Task Main(string[] args)
    {
        var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
        var device = Lr11Device.Load(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "lr11.json"));
        await using var app = await Lr11Server.StartAsync(device, address);
        Console.WriteLine($"LR stand-in serving on {string.Join(", ", app.Urls)}; Ctrl+C ends it.");
        await app.WaitForShutdownAsync();
    }
}
