/*
 * Unpacks a SetConfig reply. The reply lists each changed path under SetConfig.ConfigChanges, each
 * with its own Value, Success and Error, plus an overall SetConfig.Success flag. The constructor
 * records the path names and keeps the changes object, and the getters then read one path's entry
 * from it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    internal class SetConfigResponse : ReconfigResponse
    {
        public List<string> Config { get; } = new List<string>();

        private readonly JToken? _token;

        public SetConfigResponse(JToken token) : base("SetConfig")
        {
            try
            {
                JToken? config = token["SetConfig"]?["ConfigChanges"];

                if (config == null)
                {
                    // Error is stored first so it survives the catch.
                    Error = token["Error"]?.Value<string>();
                    throw new Exception($"The firmware responded with the following error: '{token["Error"]}'");
                }

                _token = config;

                foreach (KeyValuePair<string, JToken?> prop in (JObject)config)
                {
                    Config.Add(prop.Key);
                }

                // _token and the Config list are filled before this check. So when the overall
                // Success is missing, the reply reports failure but the per-path getters still
                // work.
                Success = token["SetConfig"]?["Success"]?.Value<bool>()
                    ?? throw new InvalidOperationException("'Success' not found on response JSON");
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
            }
        }

        public T GetValue<T>(string configPath)
        {
            var responseValue = _token?[configPath]?["Value"] ?? throw new ArgumentException("Token does not contain " + configPath + ".");

            T? value;
            // Array values go through ToObject, because Value<T> converts only single values. For
            // example, a Value of [1,2] read by GetValue<int[]> yields an int array holding 1 and
            // 2.
            if (responseValue is JArray responseArray)
            {
                value = responseArray.ToObject<T>()
                    ?? throw new InvalidOperationException("Unable to get array value from " + configPath + ".");
            }
            else
            {
                value = responseValue.Value<T>()
                    ?? throw new InvalidOperationException("Unable to get value from " + configPath + ".");
            }

            return value;
        }

        public bool GetSuccess(string configPath)
        {
            // Throws when the path or its Success is absent, whereas GetErrorMessage returns an
            // empty string in that case.
            var success = _token?[configPath]?["Success"] ?? throw new ArgumentException("Unable to get Success from " + configPath + ".");

            return success.Value<bool>();
        }

        public string GetErrorMessage(string configPath)
        {
            return _token?[configPath]?["Error"]?.Value<string>() ?? string.Empty;
        }
    }
}
