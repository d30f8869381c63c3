using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace AlbeNex.LR.GaugingEngine.Licensing
{
    /// <summary>
    /// One LR in a GE licence key file: its hardware serial number (the MAC address, padded to 8
    /// bytes), its node name and the end date of its GE maintenance.
    /// </summary>
    internal class HardwareSerialNumber
    {
        public const int SerialNumberLength = 8;

        public HardwareSerialNumber(byte[] serialNumber, string nodeName, DateTime maintenanceEndDate)
        {
            SerialNumber = new byte[SerialNumberLength];
            Array.Copy(serialNumber, SerialNumber, Math.Min(serialNumber.Length, SerialNumberLength));
            NodeName = nodeName ?? "";
            MaintenanceEndDate = maintenanceEndDate;
        }

        public byte[] SerialNumber { get; }
        public string NodeName { get; }
        public DateTime MaintenanceEndDate { get; }

        /// <summary>
        /// The first six bytes as a MAC string, e.g. "00-1B-2C-3D-4E-5F".
        /// </summary>
        public string AsMacString()
        {
            return string.Join("-", SerialNumber.Take(6).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Six hex byte pairs separated by '-' or ':' (or not separated).
        /// </summary>
        public static bool IsValidMacString(string mac)
        {
            if (mac == null)
                return false;
            string hex = mac.Replace("-", "").Replace(":", "");
            return hex.Length == 12 && hex.All(Uri.IsHexDigit);
        }

        public static byte[] MacStringToBytes(string mac)
        {
            if (!IsValidMacString(mac))
                throw new FormatException("Not a MAC address: " + mac);
            string hex = mac.Replace("-", "").Replace(":", "");
            return Enumerable.Range(0, 6).Select(i => byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
        }
    }

    /// <summary>
    /// The GE licence key file: the list of LRs the Gauging Engine is licensed for. Layout
    /// (little endian): int32 version (1), int32 count, then per LR the 8 serial-number bytes,
    /// the maintenance end date as int64 ticks and the node name (length-prefixed UTF-8).
    /// </summary>
    internal class HardwareSNKeyFile
    {
        private const int Version = 1;

        public HardwareSNKeyFile()
        {
            SerialNumbers = new List<HardwareSerialNumber>();
        }

        public HardwareSNKeyFile(byte[] contents) : this()
        {
            FromBytes(contents);
        }

        public List<HardwareSerialNumber> SerialNumbers { get; private set; }

        public void FromFile(string fileName)
        {
            FromBytes(File.ReadAllBytes(fileName));
        }

        public void FromFile(byte[] contents)
        {
            FromBytes(contents);
        }

        public void FromBytes(byte[] contents)
        {
            if (contents == null || contents.Length < 8)
                throw new FormatException("Invalid gauging engine key file.");
            var list = new List<HardwareSerialNumber>();
            try
            {
                using (var r = new BinaryReader(new MemoryStream(contents), Encoding.UTF8))
                {
                    if (r.ReadInt32() != Version)
                        throw new FormatException("Unknown gauging engine key file version.");
                    int count = r.ReadInt32();
                    if (count < 0)
                        throw new FormatException("Invalid gauging engine key file.");
                    for (int i = 0; i < count; i++)
                    {
                        byte[] sn = r.ReadBytes(HardwareSerialNumber.SerialNumberLength);
                        if (sn.Length != HardwareSerialNumber.SerialNumberLength)
                            throw new FormatException("Truncated gauging engine key file.");
                        var end = new DateTime(r.ReadInt64());
                        list.Add(new HardwareSerialNumber(sn, r.ReadString(), end));
                    }
                }
            }
            catch (EndOfStreamException ex)
            {
                throw new FormatException("Truncated gauging engine key file.", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new FormatException("Invalid date in gauging engine key file.", ex);
            }
            SerialNumbers = list;
        }

        public byte[] ToBytes()
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new BinaryWriter(ms, Encoding.UTF8))
                {
                    w.Write(Version);
                    w.Write(SerialNumbers.Count);
                    foreach (var sn in SerialNumbers)
                    {
                        w.Write(sn.SerialNumber);
                        w.Write(sn.MaintenanceEndDate.Ticks);
                        w.Write(sn.NodeName);
                    }
                }
                return ms.ToArray();
            }
        }
    }
}
