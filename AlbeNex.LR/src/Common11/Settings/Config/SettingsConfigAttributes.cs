namespace AlbeNex.LR.Common11.Settings.Config;

/// <summary>
/// Attribute used to indicate that this config node should be 
/// autopopulated, based on information contained within this
/// attribute, into the root json config.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal class ConfigNodeDescriptorAttribute(string path, string description) : Attribute
{
    /// <summary>
    /// Full slash-delimited path of the node; AllowMultiple lets one class carry several nodes.
    /// </summary>
    public string Path { get; } = path;

    public string Description { get; } = description;
}

/// <summary>
/// Attribute that defines the format of a given config entry,
/// defining all the nessecary components for a json Entry object.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class ConfigEntryDescriptorAttribute(
    string path,
    object defaultValue,
    Type entryType,
    string description = "",
    UnitType unitType = UnitType.None,
    string limits = "",
    UserLevel readLevel = UserLevel.Normal,
    UserLevel writeLevel = UserLevel.Normal,
    string format = "") : Attribute
{
    /// <summary>
    /// Its runtime type decides the JSON token type, and through that the value type later checked
    /// by GetValue and SetValue.
    /// </summary>
    public object DefaultValue { get; } = defaultValue;

    /// <summary>
    /// Only IsArray is consulted, to choose between an array and a single value.
    /// </summary>
    public Type EntryType { get; } = entryType;

    public string Path { get; } = path;

    public string Description { get; } = description;

    public UnitType UnitType { get; } = unitType;

    /// <summary>
    /// Either "{a|b}" for an enum list or "[min,max]" for a range; empty means unchecked.
    /// </summary>
    public string Limits { get; } = limits;

    public UserLevel ReadLevel { get; } = readLevel;

    public UserLevel WriteLevel { get; } = writeLevel;
    public string Format { get; } = format;
}
