/*
 * Turns the selected component rows into a total install time in seconds, then formats that total
 * as a short label. The total is each selected item's own estimate plus fixed overheads added when
 * certain component keys are chosen.
 */
namespace AlbeNex.LR.ToolkitUI11.Firmware
{
    internal static class FirmwareInstallEstimate
    {
        private const int StopFirmwareOverheadSeconds = 60;
        private const int RebootCycleOverheadSeconds = 180;
        private const int NonRebootStartOverheadSeconds = 90;

        public static int EstimateTotalSeconds(IEnumerable<FirmwareComponentSelectionItem> items)
        {
            List<FirmwareComponentSelectionItem> allItems = items.ToList();
            // Informational and unselected rows are left out, and keys match case-sensitively.
            HashSet<string> selectedKeys = allItems
                .Where(i => !i.IsInformational && i.IsSelected)
                .Select(i => i.Key)
                .ToHashSet();

            // Sums every row whose key is in the selected set, so a row that shares a key with a
            // selected row is counted too.
            int sum = allItems
                .Where(i => selectedKeys.Contains(i.Key))
                .Sum(i => i.EstimatedSeconds);

            // Example: hpd at 120s and fpga at 300s give 420 + 60 + 180 = 660, while hpd alone
            // gives 120 + 60 + 90 = 270.
            if (selectedKeys.Contains("hpd") || selectedKeys.Contains("fpga") || selectedKeys.Contains("bellerio"))
            {
                sum += StopFirmwareOverheadSeconds;
                sum += selectedKeys.Contains("fpga") ? RebootCycleOverheadSeconds : NonRebootStartOverheadSeconds;
            }

            return sum;
        }

        public static string FormatDuration(int totalSeconds)
        {
            if (totalSeconds <= 0)
                return string.Empty;

            TimeSpan t = TimeSpan.FromSeconds(totalSeconds);
            if (t.TotalMinutes < 1)
                return $"Estimated time: ~{Math.Max(1, t.Seconds)}s";

            // Rounds up, so 61 seconds gives 2 min and exactly 60 gives 1 min.
            int minutes = (int)Math.Ceiling(t.TotalSeconds / 60);
            return $"Estimated time: ~{minutes} min";
        }
    }
}
