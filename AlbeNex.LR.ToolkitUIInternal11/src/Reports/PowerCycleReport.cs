using System;
using System.Globalization;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.Reports
{
    /// <summary>
    /// PDF report of a power-cycle test: how the run went and with which settings, the success
    /// counters, the broadcast/available/video timing statistics, and the scanner information.
    /// </summary>
    internal class PowerCycleReport : LR.ToolkitUI11.Helpers.BaseLrReport
    {
        private readonly PowerCycleResults results;

        public PowerCycleReport(PowerCycleResults results)
        {
            this.results = results;
        }

        /// <summary>
        /// Any exception is dismissed and returned as (false, message). Success returns (true,
        /// empty string).
        /// </summary>
        public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
        {
            try
            {
                SetTitle("Power Cycle Report for " + results.LrName);

                AddHeading2("Test Summary");
                string stop = results.DataCollectionStop == DateTime.MaxValue ? "-" : results.DataCollectionStop.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                AddTable([2.5, 3.0], ["Item", "Value"], new string[,]
                {
                    { "Result", results.Result },
                    { "Started", results.DataCollectionStart.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                    { "Stopped", stop },
                    { "Iterations", $"{results.IterationsComplete} of {results.IterationsExpected}" },
                    { "Off time (s)", results.OffTime.ToString(CultureInfo.InvariantCulture) },
                    { "Disconnect before power off", YesNo(results.DisconnectBeforePowerOff) },
                    { "Stop on error", YesNo(results.StopOnError) },
                    { "Self test", YesNo(results.PerformSelfTest) },
                    { "Flip test", YesNo(results.PerformFlipTest) },
                    { "Matte sphere radius (m)", results.MatteSphereRadius.ToString("F4", CultureInfo.InvariantCulture) },
                    { "Save video", YesNo(results.SaveVideo) },
                    { "Video board ping timeout (s)", results.VideoBoardPingTimeout.ToString(CultureInfo.InvariantCulture) },
                    { "LR broadcasting timeout (s)", results.LrBroadcastingPingTimeout.ToString(CultureInfo.InvariantCulture) },
                    { "LR available timeout (s)", results.LrAvailablePingTimeout.ToString(CultureInfo.InvariantCulture) },
                });

                AddHeading2("Success Counters");
                var c = results.SuccessCounters;
                AddTable([2.5, 1.5], ["Counter", "Count"], new string[,]
                {
                    { "Video ping", c.VideoPingSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Video capture", c.VideoCaptureSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Broadcast time", c.BroadcastTimeSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Available time", c.AvailableTimeSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Connect", c.ConnectSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Self test", c.SelfTestSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Flip test", c.FlipTestSuccesses.ToString(CultureInfo.InvariantCulture) },
                    { "Compensation codes cleared", c.CompensationCodesCleared.ToString(CultureInfo.InvariantCulture) },
                    { "Compensation codes not cleared", c.CompensationCodesNotCleared.ToString(CultureInfo.InvariantCulture) },
                    { "Homing errors", c.HomingErrors.ToString(CultureInfo.InvariantCulture) },
                });

                AddHeading2("Timing (s)");
                AddTable([2.5, 1.5, 1.5], ["Time", "Average", "Std. deviation"], new string[,]
                {
                    { "Broadcast", Seconds(results.BroadcastTimeAverage), Seconds(results.BroadcastTimeStandardDeviation) },
                    { "Available", Seconds(results.AvailableTimeAverage), Seconds(results.AvailableTimeStandardDeviation) },
                    { "Video ping", Seconds(results.VideoTimeAverage), Seconds(results.VideoTimeStandardDeviation) },
                });

                PageBreak();

                AddScannerInfoTable(results.SystemInfoItems);

                AddDisclaimerText();

                WriteToFile(pdfFilename);

                return (true, string.Empty);
            }
            catch (Exception e)
            {
                LR.Common11.ExceptionHelper.Dismiss(e, "Dismissing Exception");
                return (false, e.Message);
            }
        }

        private static string YesNo(bool value) => value ? "Yes" : "No";

        /// <summary>NaN (no data) shows as a dash.</summary>
        private static string Seconds(double value) =>
            double.IsFinite(value) ? value.ToString("F2", CultureInfo.InvariantCulture) : "-";
    }
}
