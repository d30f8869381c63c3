/*
 * Asks the firmware to update its factory configuration and turns the reply's Success flag into
 * the result.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(UpdateFactoryConfigResponse))]
    internal class UpdateFactoryConfigRequest : ReconfigRequest
    {
        public const string UpdateFactoryConfigCommandName = "UpdateFactoryConfig";
        public UpdateFactoryConfigRequest() : base(UpdateFactoryConfigCommandName)
        {

        }
    }

    internal class UpdateFactoryConfigResponse : ReconfigResponse
    {
        public UpdateFactoryConfigResponse(JToken token) : base("UpdateFactoryConfig")
        {
            try
            {
                // Both a missing Success and a false one throw. This reply reads no error text
                // from the firmware.
                if (!(token["Success"]
                    ?? throw new InvalidOperationException("Return token from Firmware is null.")
                    ).Value<bool>())
                {
                    throw new Exception("Unable to update the factory configurations on the firmware.");
                }
                Success = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
                // Nothing sets Error before the catch, so it always holds the exception message,
                // and ErrorCode always becomes -1.
                if (string.IsNullOrEmpty(Error))
                    Error = ex.Message;
                if (ErrorCode == 0)
                    ErrorCode = -1;
            }
        }
    }
}
