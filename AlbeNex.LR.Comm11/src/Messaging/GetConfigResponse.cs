/*
 * Turns a GetConfig reply into a typed result: the root configuration it names and the
 * configuration tree built from it. A second constructor builds an empty successful result for a
 * given root without parsing anything. Parse failures are caught inside the constructor, so
 * callers check Success instead of catching exceptions.
 */
using System;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    internal class GetConfigResponse : ReconfigResponse
    {
        public GetConfigResponse(JToken token) : base("GetConfig")
        {
            try
            {
                JToken? rootConfig = token["RootConfig"];
                JToken? config = token["Config"];

                // Both properties are required. When either is missing, the reply's Error text is
                // stored before throwing, and the catch turns this into Success = false.
                if (rootConfig == null || config == null)
                {
                    Error = token["Error"]?.Value<string>();
                    throw new Exception("ReconfigResponse did not contain 'RootConfig' or 'Config' properties");
                }

                // Enum.Parse throws for a name not in RootConfigName. That lands in the same
                // catch, which leaves RootConfig at its default and Error unset.
                RootConfig = (RootConfigName)Enum.Parse(
                    typeof(RootConfigName),
                    rootConfig.Value<string>()
                        ?? throw new Exception("Response did not contain a known 'RootConfig' property")
                );
                Config = new ConfigRoot(config);
                Success = true;
            }
            catch (Exception ex)
            {
                // A placeholder tree named <Unknown> keeps Config non-null after a failure.
                Config = new ConfigRoot(new JObject(new JProperty("Name", "<Unknown>")));
                ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Debug);
                Success = false;
            }
        }

        public GetConfigResponse(RootConfigName rootConfig) : base("GetConfig")
        {
            Success = true;
            RootConfig = rootConfig;
            Config = new ConfigRoot(new JObject());
        }

        public RootConfigName RootConfig { get; set; }
        public IConfigRoot Config { get; set; }
    }
}
