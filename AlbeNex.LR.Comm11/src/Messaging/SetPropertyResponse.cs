/*
 * Unpacks a SetProperty reply: each name under SetProperty.Properties carries Value, Success and
 * Error, and SetProperty.Success gives the overall result. Names go into the Properties list, and
 * the entries object is kept for the per-name getters.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    internal class SetPropertyResponse : ReconfigResponse
    {
        public List<string> Properties { get; } = new List<string>();

        private readonly JToken? _token;

        public SetPropertyResponse(JToken token) : base("SetProperty")
        {
            try
            {
                JToken? properties = token["SetProperty"]?["Properties"];

                if (properties == null)
                {
                    // Error is stored before throwing. The message embeds the raw token, which
                    // becomes empty text when Error is absent.
                    Error = token["Error"]?.Value<string>();
                    throw new Exception($"The firmware responded with the following error: '{token["Error"]}'");
                }

                _token = properties;

                foreach (KeyValuePair<string, JToken?> prop in (JObject)properties)
                {
                    Properties.Add(prop.Key);
                }

                // Names and _token are set before this check, so a reply without an overall
                // Success still exposes its entries while Success is false.
                Success = token["SetProperty"]?["Success"]?.Value<bool>()
                    ?? throw new InvalidOperationException("'Success' not found on response JSON");
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
            }
        }

        /// <summary>
        /// There is no array branch here, so only single values convert. A missing entry throws
        /// ArgumentException, and a null result throws InvalidOperationException.
        /// </summary>
        public T GetValue<T>(string propertyKey)
        {
            var value = _token?[propertyKey]?["Value"] ?? throw new ArgumentException("Token does not contain " + propertyKey + ".");

            return value.Value<T>() ?? throw new InvalidOperationException("Unable to get value from " + propertyKey + ".");
        }

        public bool GetSuccess(string propertyKey)
        {
            var success = _token?[propertyKey]?["Success"] ?? throw new ArgumentException("Unable to get Success from " + propertyKey + ".");

            return success.Value<bool>();
        }

        public string GetErrorMessage(string propertyKey)
        {
            // Returns an empty string instead of throwing when the name or its Error is absent.
            return _token?[propertyKey]?["Error"]?.Value<string>() ?? string.Empty;
        }
    }
}
