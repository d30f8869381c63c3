/*
 * Sends a Home command carrying the chosen HomeCommand as text, and reads back whether homing
 * succeeded and the reported Separation value.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(HomeResponse))]
    internal class HomeRequest : ReconfigRequest
    {
        public const string HomeCommandName = "Home";
        public HomeRequest(HomeCommand homeCommand) : base(HomeCommandName)
        {
            // The enum is sent as its ToString text, not as its numeric value.
            HomeCommand = homeCommand.ToString();
        }

        public string HomeCommand { get; }
    }

    internal class HomeResponse : ReconfigResponse
    {
        /// <summary>
        /// Builds an unparsed reply whose Success is false and Separation is 0.
        /// </summary>
        public HomeResponse() : base(HomeRequest.HomeCommandName)
        { }

        public HomeResponse(JToken token) : base(HomeRequest.HomeCommandName)
        {
            try
            {
                // Missing properties default to failure and a Separation of 0. A value that cannot
                // convert throws into the catch, which clears Success even if it was already read
                // as true.
                Success = token["Success"]?.Value<bool>() ?? false;
                Separation = token["Separation"]?.Value<double>() ?? 0;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
            }

        }

        public double Separation { get; }
    }
}
