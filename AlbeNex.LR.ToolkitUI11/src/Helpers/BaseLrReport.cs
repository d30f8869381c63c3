/*
 * Adds a report section that lists the connected device's host, network and firmware details as a
 * two-column table of labels and values. The Controller overload builds the name-to-value
 * dictionary with SystemInfo.SystemInfoItems and passes it to the dictionary overload. That
 * overload looks up a fixed list of keys in order.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

internal abstract class BaseLrReport : BaseReport
{
    protected void AddScannerInfoTable(Controller controller)
    {
        AddScannerInfoTable(SystemInfo.SystemInfoItems(controller));
    }

    protected void AddScannerInfoTable(Dictionary<string, string> systemInfoItems)
    {
        // name, display description
        var items = new (string Name, string Description)[]
        {
            ("Host Name", "Host Name"),
            ("IP Address", "IP Address"),
            ("CLR.NET Version", "CLR.NET Version"),
            ("CLR.NET Details", "CLR.NET Details"),
            ("HPD Version", "LRM Firmware Version"),
            ("LRM Serial Number", "LRM Serial Number"),
            ("FW Version", "Firmware Library Version"),
            ("FW Build Details", "Firmware Build Details"),
            ("FW Build Date", "Firmware Build Date"),
            ("FW Release Date", "Firmware Release Date"),
            ("Device Type", "Device Type"),
            ("FPGA MD5", "FPGA MD5"),
            ("FPGA SHA", "FPGA SHA"),
        };

        // KeepWithNext keeps the heading on the same page as the table that follows it.
        AddHeading2("Connected LR & Software Version Info").Format.KeepWithNext = true;
        var data = new string[items.Length, 2];
        for (var i = 0; i < items.Length; i++)
        {
            data[i, 0] = items[i].Description + ":";
            // A key missing from the dictionary shows "Unknown". Some labels differ from their
            // keys: for example, the key "HPD Version" is printed as "LRM Firmware Version:".
            data[i, 1] = systemInfoItems.GetValueOrDefault(items[i].Name, "Unknown");
        }

        AddTable(
            [1.75, 4.75],
            data: data,
            bordersVisible: false).Format.KeepTogether = true;
    }
}
