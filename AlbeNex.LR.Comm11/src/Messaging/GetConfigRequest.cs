/*
 * A "GetConfig" request naming one root configuration, answered by GetConfigResponse; the enum is
 * serialized by its name rather than its number.
 */
namespace AlbeNex.LR.Comm11.Messaging;

[ReconfigResponseType(typeof(GetConfigResponse))]
class GetConfigRequest(RootConfigName rootConfig) : ReconfigRequest(GetConfigRequestCommandName)
{
    public const string GetConfigRequestCommandName = "GetConfig";
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public RootConfigName RootConfig { get; set; } = rootConfig;
}
