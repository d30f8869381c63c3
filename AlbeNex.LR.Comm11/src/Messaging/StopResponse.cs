/*
 * Sends a Stop command and reads whether the firmware stopped, keeping the firmware's error text
 * and code on failure.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(StopResponse))]
    internal class StopRequest : ReconfigRequest
    {
        public const string StopCommandName = "Stop";
        public StopRequest() : base(StopCommandName)
        {

        }
    }

    internal class StopResponse : ReconfigResponse
    {
        public StopResponse(JToken token) : base("Stop")
        {
            try
            {
                // A missing Success throws, so the catch sets Error to the exception message and
                // ErrorCode to -1.
                if (!(token["Success"]
                    ?? throw new InvalidOperationException("Return token from Firmware is null.")
                    ).Value<bool>())
                {
                    Error = token["Error"]?.Value<string>() ?? "Unknown Error.";
                    // Values read here survive the catch, which only fills blanks. An explicit
                    // ErrorCode of 0 still becomes -1.
                    ErrorCode = token["ErrorCode"]?.Value<int>() ?? -1;

                    throw new Exception("The firmware responded with the following error: '" + Error + "'");
                }
                Success = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
                if (string.IsNullOrEmpty(Error))
                    Error = ex.Message;
                if (ErrorCode == 0)
                    ErrorCode = -1;
            }
        }
    }
}
