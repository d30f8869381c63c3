using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.Comm11.RestUtilityClient;

/// <summary>
/// The firmware side of a controller's REST utility server (port 8080): starting and stopping the
/// firmware, installing a core firmware package and a laser configuration package (LCP). The
/// address-free calls use the controller's address, which stays set after a disconnect, so
/// firmware maintenance can still reach a unit it disconnected from on purpose.
/// Start and stop throw when the unit does not confirm the new state; the installs return the
/// unit's <see cref="StatusReply"/> for the caller to report.
/// </summary>
internal class RestService
{
    private readonly Func<IPAddress> _address;

    public RestService(Func<IPAddress> address)
    {
        _address = address;
    }

    private string Address => _address().ToString();

    public Task StopFirmware(CancellationToken cancellationToken = default) =>
        StopFirmware(Address, cancellationToken);

    public Task StartFirmware(bool force = false, CancellationToken cancellationToken = default) =>
        StartFirmware(Address, force, cancellationToken);

    public async Task StopFirmware(string address, CancellationToken cancellationToken = default)
    {
        StatusReply reply = await RestUtilityClient.Stop(address, cancellationToken);
        if (!reply.Success)
            throw new RestUtilityException(reply.Status);
    }

    /// <summary>
    /// Without <paramref name="force"/> a firmware that already reports "on" counts as started and
    /// no start request is sent; with it the start request always goes out.
    /// </summary>
    public async Task StartFirmware(string address, bool force = false, CancellationToken cancellationToken = default)
    {
        if (!force)
        {
            StatusReply status = await RestUtilityClient.Status(address);
            // The status text ends with the state word, e.g. "Device at 10.0.0.5 is on".
            if (status.Success && string.Equals(status.Status.Split().LastOrDefault(), "on", StringComparison.OrdinalIgnoreCase))
                return;
        }

        StatusReply reply = await RestUtilityClient.Start(address, cancellationToken);
        if (!reply.Success)
            throw new RestUtilityException(reply.Status);
    }

    /// <summary>Uploads a core firmware package and waits until the unit is back.</summary>
    public Task<StatusReply> InstallPackageAsync(string address, Stream package, CancellationToken cancellationToken = default) =>
        RestUtilityClient.InstallFirmware(address, package, cancellationToken);

    /// <summary>Installs a laser configuration package (.lcp) file.</summary>
    public Task<StatusReply> InstallLCP(string address, string lcpFile, CancellationToken cancellationToken = default) =>
        RestUtilityClient.InstallConfig(address, lcpFile, cancellationToken);
}
