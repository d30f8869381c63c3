/*
 * Sends the host clock to the firmware as a count of microseconds, and reads back the time, count,
 * units and outcome that the firmware reports.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(SetTimeResponse))]
    internal class SetTimeRequest : ReconfigRequest
    {
        public const string SetTimeRequestCommandName = "SetTime";

        public string Units { get; } = "microseconds";

        public SetTimeRequest(DateTime? tm = null) : base(SetTimeRequestCommandName)
        {
            Time = tm ?? DateTime.Now;
            // The cast drops fractions. For example, a Time 1.5 seconds after DateTime.UnixEpoch
            // gives 1500000.
            SinceEpoch = (ulong)(Time - DateTime.UnixEpoch).TotalMicroseconds;
        }

        public DateTime Time { get; }

        public ulong SinceEpoch { get; }


    }

    internal class SetTimeResponse : ReconfigResponse
    {
        public string Units { get; } = "microseconds";

        public SetTimeResponse(JToken token) : base("SetTime")
        {
            try
            {
                // Time is parsed first. When it is missing, parsing an empty string throws, so the
                // remaining fields keep their defaults and Success is false.
                Time = DateTime.Parse(token["Time"]?.Value<string>() ?? "");
                SinceEpoch = token["SinceEpoch"]?.Value<ulong>() ?? 0;
                Units = token["Units"]?.Value<string>() ?? "";
                Success = token["Success"]?.Value<bool>() ?? false;
                // Error is read only when the reply reports failure, and defaults to an empty
                // string.
                if (!Success)
                    Error = token["Error"]?.Value<string>() ?? "";
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
            }
        }

        public DateTime Time { get; }

        public ulong SinceEpoch { get; }
    }
}
