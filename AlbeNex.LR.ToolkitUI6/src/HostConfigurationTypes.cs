/*
 * Types for host configuration: a per-control visitor callback, a prompt style and file-check
 * results.
 */
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6
{
    internal delegate void ControlVisitorHandler(Control c);
    public enum HostConfigurationUIType { Notify, YesNo }
    /// <summary>
    /// Valid here and NoError below are aliases of each enum's zero-valued first result.
    /// </summary>
    internal enum ValidateHostsFileResult { HostsFileValid, MultipleAddressInHostsFile, AddressNotInHostsFile, Valid = HostsFileValid }
    internal enum ValidateNetCfgFileResult { NetCfgFileValid, DhcpAddressInNetCfgFile, AddressNotInNetCfgFile, NoError = NetCfgFileValid }
}
