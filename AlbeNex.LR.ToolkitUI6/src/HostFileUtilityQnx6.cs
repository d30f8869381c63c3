using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using AlbeNex.LR.FileTransfer;

namespace AlbeNex.LR.ToolkitUI6
{
	/// <summary>
	/// Reads and edits the network settings of a QNX 6 LR, its /etc/net.cfg (key=value lines:
	/// hostname, mode, manual_ip and manual_netmask; QNX 6.5 writes ip and net_mask), over the LR's
	/// file transfer. The node number is the number the host name ends in.
	/// </summary>
	internal class HostFileUtilityQnx6
	{
		const string NetCfgFile = "/etc/net.cfg";

		private readonly LRFileUtility _fileUtility = new LRFileUtility();
		private readonly bool _isConnected;

		internal HostFileUtilityQnx6(IPAddress ipAddress)
		{
			_fileUtility.LRAddress = ipAddress;
			_isConnected = _fileUtility.SetupUsernamePassword();
		}

		public ValidateNetCfgFileResult ValidateNetCfgFile(IPAddress address)
		{
			var lines = ReadNetCfg();
			if (string.Equals(Value(lines, "mode"), "dhcp", StringComparison.OrdinalIgnoreCase))
				return ValidateNetCfgFileResult.DhcpAddressInNetCfgFile;
			string ip = Value(lines, "manual_ip", "ip");
			return ip != null && IPAddress.TryParse(ip, out var fileAddress) && fileAddress.Equals(address)
				? ValidateNetCfgFileResult.NetCfgFileValid
				: ValidateNetCfgFileResult.AddressNotInNetCfgFile;
		}

		/// <summary>The number the host name ends in, -1 when it ends in none.</summary>
		public int GetNetCfgFileNodeNumber()
		{
			var m = Regex.Match(Value(ReadNetCfg(), "hostname") ?? string.Empty, @"(\d+)$");
			return m.Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
		}

		/// <summary>The net mask, null when the file gives none.</summary>
		public IPAddress GetNetCfgFileNetMask()
		{
			string mask = Value(ReadNetCfg(), "manual_netmask", "net_mask");
			return mask != null && IPAddress.TryParse(mask, out var address) ? address : null;
		}

		public void SetNetCfgFileIPAddress(IPAddress newIPAddress)
		{
			var lines = ReadNetCfg();
			SetValue(lines, "manual_ip", "ip", newIPAddress.ToString());
			WriteNetCfg(lines);
		}

		public void SetNetCfgFileNetMask(IPAddress netMask)
		{
			var lines = ReadNetCfg();
			SetValue(lines, "manual_netmask", "net_mask", netMask.ToString());
			WriteNetCfg(lines);
		}

		public void RemoveNetCfgFileNetMask()
		{
			var lines = ReadNetCfg();
			lines.RemoveAll(l => Key(l) == "manual_netmask" || Key(l) == "net_mask");
			WriteNetCfg(lines);
		}

		/// <summary>Puts the node number at the end of the host name in place of the old one.</summary>
		public void SetNetCfgFileNodeNumber(int nodeNumber)
		{
			var lines = ReadNetCfg();
			string hostname = Regex.Replace(Value(lines, "hostname") ?? "node", @"\d+$", string.Empty);
			SetValue(lines, "hostname", "hostname", hostname + nodeNumber.ToString(CultureInfo.InvariantCulture));
			WriteNetCfg(lines);
		}

		private List<string> ReadNetCfg()
		{
			if (!_isConnected)
				AlbeNex.LR.Common.MError.Throw("UnableToConnectToLR");
			string local = Path.GetTempFileName();
			try
			{
				_fileUtility.BackupLRFile(NetCfgFile, local);
				return File.ReadAllLines(local).ToList();
			}
			finally
			{
				File.Delete(local);
			}
		}

		private void WriteNetCfg(List<string> lines)
		{
			string local = Path.GetTempFileName();
			try
			{
				// QNX reads "\n" line ends.
				File.WriteAllText(local, string.Join("\n", lines) + "\n");
				_fileUtility.RestoreLRFile(local, NetCfgFile);
			}
			finally
			{
				File.Delete(local);
			}
		}

		private static string Key(string line)
		{
			int i = line.IndexOf('=');
			return i < 0 ? null : line.Substring(0, i).Trim();
		}

		private static string Value(List<string> lines, params string[] keys)
		{
			foreach (var key in keys)
			{
				var line = lines.LastOrDefault(l => Key(l) == key);
				if (line != null)
					return line.Substring(line.IndexOf('=') + 1).Trim();
			}

			return null;
		}

		/// <summary>Replaces the value of key (or of the QNX 6.5 spelling oldKey), else adds key.</summary>
		private static void SetValue(List<string> lines, string key, string oldKey, string value)
		{
			int i = lines.FindLastIndex(l => Key(l) == key || Key(l) == oldKey);
			if (i >= 0)
				lines[i] = Key(lines[i]) + "=" + value;
			else
				lines.Add(key + "=" + value);
		}
	}
}
