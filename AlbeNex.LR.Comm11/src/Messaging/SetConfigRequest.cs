/*
 * Builds a SetConfig command whose ConfigChanges object maps configuration paths to new values,
 * taken from a dictionary or from a single pair. Each value is type-checked and converted to JSON
 * during construction. The first unsupported value throws, so no request is created.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    [ReconfigResponseType(typeof(SetConfigResponse))]
    internal class SetConfigRequest : ReconfigRequest
    {
        public const string SetConfigRequestCommandName = "SetConfig";

        /// <summary>
        /// Matching is on the exact runtime type, so a long, float or List&lt;int&gt; is rejected
        /// even though it would convert. A null value throws from GetType.
        /// </summary>
        private static readonly HashSet<Type> SupportedPropertyTypes = new HashSet<Type>()
        {
            typeof(string), typeof(int), typeof(double), typeof(bool),
            typeof(string[]), typeof(int[]), typeof(double[]), typeof(bool[])
        };

        public SetConfigRequest(IDictionary<string, object> configChanges) : base("SetConfig")
        {
            JObject newConfigChanges = new JObject();

            foreach (KeyValuePair<string, object> change in configChanges)
            {
                if (!SupportedPropertyTypes.Contains(change.Value.GetType()))
                    throw new Exception($"Unsupported type passed into {nameof(SetConfigRequest)} {change.Value.GetType()}");

                // FromObject turns arrays into JSON arrays. For example, A = 3 and B = new[] { 1.5
                // } become a number 3 and an array holding 1.5.
                newConfigChanges[change.Key] = JToken.FromObject(change.Value);
            }

            ConfigChanges = newConfigChanges;
        }

        public SetConfigRequest(string key, object value) : base("SetConfig")
        {
            JObject newConfigChanges = new JObject();

            if (!SupportedPropertyTypes.Contains(value.GetType()))
                throw new Exception($"Unsupported type passed into {nameof(SetConfigRequest)} {value.GetType()}");

            newConfigChanges[key] = JToken.FromObject(value);

            ConfigChanges = newConfigChanges;
        }

        public JObject ConfigChanges { get; set; }
    }
}
