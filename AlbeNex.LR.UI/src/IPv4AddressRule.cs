using System;
using System.Net;
using System.Net.Sockets;

namespace AlbeNex.LR.UI
{
  /// <summary>
  /// Class controls address rejection and inclusion
  /// </summary>
  internal class IPv4AddressRule
  {
    private IPAddress _baseAddress;
    private IPAddress _mask;

    /// <summary>
    /// Create an IPv4 address rule
    /// </summary>
    public IPv4AddressRule(IPAddress baseAddress, IPAddress mask)
    {
      // Non-IPv4 inputs become four-byte values, so the byte loops always see four bytes.
      if (baseAddress.AddressFamily != AddressFamily.InterNetwork)
        _baseAddress = IPAddress.None;
      else
        _baseAddress = baseAddress;

      if (mask.AddressFamily != AddressFamily.InterNetwork)
        _mask = IPAddress.Any;
      else
        _mask = mask;
    }

    /// <summary>
    /// Check if ip address is within address scope
    /// </summary>
    public bool IsAddressIncluded(IPAddress address)
    {
      if (address == null || address.AddressFamily != AddressFamily.InterNetwork)
        return false;

      byte[] addrBytes = address.GetAddressBytes();
      byte[] maskBytes = _mask.GetAddressBytes();
      byte[] subnetAddress = new byte[4];

      for (int i = 0; i < 4; i++)
      {
        subnetAddress[i] = (byte)(addrBytes[i] & maskBytes[i]);
      }

      return _baseAddress.Equals(new IPAddress(subnetAddress));
    }

    /// <summary>
    /// Outputs a string representing the address scope
    /// </summary>
    public override string ToString()
    {
      byte[] baseBytes = _baseAddress.GetAddressBytes();
      byte[] maskBytes = _mask.GetAddressBytes();
      byte[] subnetAddress = new byte[4];

      for (int i = 0; i < 4; i++)
      {
        subnetAddress[i] = (byte)(baseBytes[i] | ~maskBytes[i]);
      }

      return string.Format("{0} to {1}", _baseAddress, new IPAddress(subnetAddress));
    }
  }
}
