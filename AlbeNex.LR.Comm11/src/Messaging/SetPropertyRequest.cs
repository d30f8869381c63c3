/*
 * Builds a SetProperty command whose PropertyChanges object maps property names to new single
 * values, taken from a dictionary or from one key and value. Values are checked and converted to
 * JSON during construction. The first unsupported value throws before any request exists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(SetPropertyResponse))]
    internal class SetPropertyRequest : ReconfigRequest
    {
        public const string SetPropertyRequestCommandName = "SetProperty";

        /// <summary>
        /// Only scalar types are accepted, unlike SetConfigRequest, which also allows arrays of
        /// them. Matching is on the exact runtime type, so an int[] or a long throws.
        /// </summary>
        private static readonly HashSet<Type> SupportedPropertyTypes = new HashSet<Type>()
        {
            typeof(string), typeof(int), typeof(double), typeof(bool)
        };

        public SetPropertyRequest(IDictionary<string, object> propertyChanges) : base("SetProperty")
        {
            JObject newPropertyChanges = new JObject();

            foreach (KeyValuePair<string, object> change in propertyChanges)
            {
                if (!SupportedPropertyTypes.Contains(change.Value.GetType()))
                    throw new Exception($"Unsupported type passed into {nameof(SetPropertyRequest)} {change.Value.GetType()}");

                // The JObject indexer replaces any value already stored under the same key.
                newPropertyChanges[change.Key] = JToken.FromObject(change.Value);
            }

            PropertyChanges = newPropertyChanges;
        }

        public SetPropertyRequest(string key, object value) : base("SetProperty")
        {
            JObject newPropertyChanges = new JObject();

            // A null value throws NullReferenceException from GetType before the type check runs.
            if (!SupportedPropertyTypes.Contains(value.GetType()))
                throw new Exception($"Unsupported type passed into {nameof(SetPropertyRequest)} {value.GetType()}");

            newPropertyChanges[key] = JToken.FromObject(value);

            PropertyChanges = newPropertyChanges;
        }

        public JObject PropertyChanges { get; set; }
    }
}
