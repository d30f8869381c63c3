/*
 * Builds a fixed four-entry map from display label to text for controller odometer readings.
 * OdometerInfoItems fetches the odometer JSON once through UpdateOdometerInfo, and each formatter
 * then reads its own key from that shared JObject. A null object makes every formatter return
 * "Odometer Not Available"; this happens when the controller is disconnected, the response fails
 * or an exception is caught.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Common11;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11
{
    internal abstract class OdometerInfo
    {
        public static async Task<Dictionary<string, string>> OdometerInfoItems(Controller controller)
        {
            var j = await UpdateOdometerInfo(controller);

            // A disconnected controller gets "Not Connected" in all four entries; a connected one
            // goes to the formatters, which accept a null j.
            var items = new Dictionary<string, string>
            {
                {"UpTime Odometer", controller.IsConnected ? UptimeString(j) : "Not Connected"},
                {"Az Motion Odometer", controller.IsConnected ? AzMotionString(j) : "Not Connected"},
                {"El Motion Odometer", controller.IsConnected ? ElMotionString(j) : "Not Connected"},
                {"Fs Motion Odometer", controller.IsConnected ? FsMotionString(j) : "Not Connected"}
            };

            return items;
        }


        static async Task<JObject> UpdateOdometerInfo(Controller controller)
        {
            if (!controller.IsConnected)
            {
                return null;
            }

            try
            {
                var resp = await controller.GetOdometerInfoAsync();
                // Only a successful response with non-null Info is parsed; a parse exception is
                // caught below, and every path that doesn't parse returns null.
                if (resp is { Success: true, Info: not null })
                {
                    return JObject.Parse(resp.Info);
                }
            }
            catch (Exception e)
            {
                e.Dismiss("Dismissing Exception");
            }

            return null;
        }

        static string UptimeString(JObject j)
        {
            if (j == null || !j.TryGetValue("uptime", out var t))
            {
                return "Odometer Not Available";
            }

            var forcePrint = false;
            var seconds = (long)t;
            // Worked example: 90061 seconds skips years, then gives "1 day, 1 hour, 1 minute, "
            // and leaves 1 for "1 second". A year counts as 365 days.
            string uptime = AddTime(ref seconds, ref forcePrint, 60 * 60 * 24 * 365, "year") +
                AddTime(ref seconds, ref forcePrint, 60 * 60 * 24, "day") +
                AddTime(ref seconds, ref forcePrint, 60 * 60, "hour") +
                AddTime(ref seconds, ref forcePrint, 60, "minute");

            return uptime + $"{seconds} second{(seconds == 1 ? "" : "s")}";
        }

        static string AddTime(ref long seconds, ref bool forcePrint, long factor, string unit)
        {
            // Takes whole units off the shared remainder; leading zero units are dropped, but once
            // a unit prints, later zero units still print, e.g. 86400 gives "1 day, 0 hours, 0
            // minutes, 0 seconds".
            var count = seconds / factor;
            seconds %= factor;
            if (!forcePrint && count <= 0)
            {
                return "";
            }

            forcePrint = true;
            return $"{count} {unit}{(count == 1 ? "" : "s")}, ";
        }

        static string AzMotionString(JObject j)
        {
            if (j == null || !j.TryGetValue("az_motion", out var t))
            {
                return "Odometer Not Available";
            }
            // Divides by 2π, so 12.566 gives "2.0000 rotations".
            var rotations = (double)t / 2 / Math.PI;
            return $"{rotations:F4} rotations";
        }

        static string ElMotionString(JObject j)
        {
            if (j == null || !j.TryGetValue("el_motion", out var t))
            {
                return "Odometer Not Available";
            }
            var rotations = (double)t / 2 / Math.PI;
            return $"{rotations:F4} rotations";
        }

        static string FsMotionString(JObject j)
        {
            if (j == null || !j.TryGetValue("fs_motion", out var t))
            {
                return "Odometer Not Available";
            }
            // Divides by 1000, so 1500 gives "1.50 m".
            var meters = (double)t / 1000;
            return $"{meters:F2} m";
        }
    }
}
