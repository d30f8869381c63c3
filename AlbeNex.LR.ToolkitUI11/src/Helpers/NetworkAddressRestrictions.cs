/*
 * Keeps a fixed set of four addresses and reports, ignoring case, whether a given address is one
 * of them.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

/// <summary>
/// Restrictions on network addresses.
/// </summary>
internal static class NetworkAddressRestrictions
{
    private static readonly HashSet<string> ExcludedCurrentAddresses =
        new(StringComparer.OrdinalIgnoreCase)
        {
            "10.10.10.1",
            "10.10.10.2",
            "192.168.1.200",
            "192.168.1.201",
        };

    /// <summary>
    /// Only whole strings match, and the address is not parsed or normalised.
    /// </summary>
    public static bool IsExcludedCurrentAddress(string address) =>
        ExcludedCurrentAddresses.Contains(address);
}
