/*
 * Defines the GetOdometerInfo command, which carries only its name, and the reply that reads the
 * odometer text from the Value property. A reply succeeds only when its Success flag is true and
 * Value is present. Otherwise the exception is caught and recorded on the reply.
 */
using System;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(GetOdometerInfoResponse))]
    internal class GetOdometerInfoRequest : ReconfigRequest
    {
        public const string GetOdometerInfoCommandName = "GetOdometerInfo";
        public GetOdometerInfoRequest() : base(GetOdometerInfoCommandName)
        { }
    }

    internal class GetOdometerInfoResponse : ReconfigResponse
    {
        public string? Info { get; }
        public GetOdometerInfoResponse(JToken token) : base("GetOdometerInfo")
        {
            try
            {
                // A missing Success property and an explicit false both throw, so the catch
                // handles both cases the same way.
                if (!(token["Success"] ??
                    throw new InvalidOperationException("Expected return token from get odometer request is null."))
                    .Value<bool>())
                {
                    throw new Exception("Unable to get odometer info from firmware.");
                }
                Info = (token["Value"] ??
                    throw new InvalidOperationException("Expected return token from get odometer request is null."))
                    .Value<string>();
                Success = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
                // Nothing sets Error or ErrorCode earlier in this constructor. On failure, Error
                // therefore always takes the exception message and ErrorCode always becomes -1.
                if (string.IsNullOrEmpty(Error))
                    Error = ex.Message;
                if (ErrorCode == 0)
                    ErrorCode = -1;
            }
        }
    }
}
