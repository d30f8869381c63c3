/*
 * Holds a fixed snapshot of an entry's metadata, passed in by the caller, together with the
 * entry's token. The token can then be read by property name.
 */
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Common11.Settings.Config;

internal class ConfigEntryMetaData
{
    private readonly JToken _token;
    /// <summary>
    /// Basic constructor
    /// </summary>
    public ConfigEntryMetaData(JToken token,
        string description = "",
        UnitType unitType = UnitType.None,
        string limits = "",
        UserLevel readLevel = UserLevel.Normal,
        UserLevel writeLevel = UserLevel.Normal,
        string format = "",
        bool isTokenValueInteger = false)
    {
        _token = token;
        Description = description;
        Limits = limits;
        UnitType = unitType;
        ReadLevel = readLevel;
        WriteLevel = writeLevel;
        Format = format;
        IsTokenValueInteger = isTokenValueInteger;
    }


    /// <summary>
    /// Any property of the held token can be read as a string by name; a missing property gives an
    /// empty string.
    /// </summary>
    public string this[string var] => _token[var] == null ? string.Empty : _token[var].ToObject<string>() ?? string.Empty;




    public string Description { get; }
    public string Limits { get; }
    public UnitType UnitType { get; }
    public UserLevel ReadLevel { get; }
    public UserLevel WriteLevel { get; }
    public string Format { get; }
    public bool IsTokenValueInteger { get; }
}
