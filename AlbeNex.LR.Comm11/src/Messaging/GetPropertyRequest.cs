/*
 * Requests the current values of one or more named properties and unpacks the reply, whose
 * per-property entries sit under GetProperty.Properties. The response keeps that entries object so
 * GetValue, GetSuccess and GetErrorMessage can look up a name later. The Properties list holds the
 * names the reply returned.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(GetPropertyResponse))]
    internal class GetPropertyRequest : ReconfigRequest
    {
        public const string GetPropertyRequestCommandName = "GetProperty";
        public GetPropertyRequest(IEnumerable<string> properties) : base("GetProperty")
        {
            // ToArray copies the sequence once, so a lazy or later-changed source does not alter
            // the request.
            Properties = properties.ToArray();
        }

        public GetPropertyRequest(string property) : base("GetProperty")
        {
            Properties = new string[] { property };
        }

        public string[] Properties { get; set; }
    }

    internal class GetPropertyResponse : ReconfigResponse
    {
        public List<string> Properties { get; } = new List<string>();

        private readonly JToken? _token;

        public GetPropertyResponse(JToken token) : base("GetProperty")
        {
            try
            {
                // Each entry is read as Name with its own Value, Success and Error. The
                // null-conditional chain yields null when either outer level is missing.
                JToken? properties = token["GetProperty"]?["Properties"];
                if (properties == null)
                {
                    Error = token["Error"]?.Value<string>();
                    throw new Exception("ReconfigResponse did not contain 'Properties' property.");
                }

                _token = properties;

                // The cast throws when Properties is not a JSON object, which the catch turns into
                // Success = false with an empty name list.
                foreach (KeyValuePair<string, JToken?> prop in (JObject)properties)
                {
                    Properties.Add(prop.Key);
                }

                // Success here means only that the reply parsed. Each property's own outcome comes
                // from GetSuccess.
                Success = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
            }
        }

        /// <summary>
        /// Throws ArgumentException when the reply did not parse, the key is absent, it has no
        /// Value, or the converted value is null. Example: an entry Speed with Value 5 read by
        /// GetValue&lt;int&gt;("Speed") returns 5.
        /// </summary>
        public T GetValue<T>(string propertyKey)
        {
            var value = _token?[propertyKey]?["Value"]
                ?? throw new ArgumentException("Unable to get value from " + propertyKey + ".");

            return value.Value<T>()
                ?? throw new ArgumentException("Unable to get value from " + propertyKey + ".");
        }

        public bool GetSuccess(string propertyKey)
        {
            var value = _token?[propertyKey]?["Success"]
                ?? throw new ArgumentException("Unable to get Success from " + propertyKey + ".");

            return value.Value<bool>();
        }

        /// <summary>
        /// Unlike the other getters, this returns an empty string for a missing entry instead of
        /// throwing.
        /// </summary>
        public string GetErrorMessage(string propertyKey)
        {
            return _token?[propertyKey]?["Error"]?.Value<string>() ?? string.Empty;
        }
    }
}
