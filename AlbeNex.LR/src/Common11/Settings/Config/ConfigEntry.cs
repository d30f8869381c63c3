/*
 * Wraps one JSON config entry in a token that holds Name, metadata and a "Value" that is either a
 * single JValue or a JArray. The token comes either from existing JSON or from a
 * ConfigEntryDescriptorAttribute's defaults. The typed get and set methods lock the root's
 * SyncRoot and only accept a T that matches the stored token type, or object. The setters also
 * check the new value against Limits before writing it. They raise the root's entry-changed event
 * with this entry's path once the lock is released.
 */
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Common11.Settings.Config;

internal class ConfigEntry : ConfigBase, IConfigEntry
{
    public ConfigEntry(JToken token, ConfigNode parent)
    {
        // An incoming token must have Name and Value, and Value must be a JArray or JValue;
        // anything else is rejected before the token is adopted.
        if (token[nameof(Name)] == null)
            throw new ArgumentNullException($"{nameof(Name)} property missing from token {token}.");

        if (token["Value"] == null)
            throw new ArgumentNullException($"Value property missing from token in {token[nameof(Name)]}.");

        if (token["Value"] is not JArray && token["Value"] is not JValue)
            throw new ArgumentNullException($"Value property has invalid type in {token[nameof(Name)]}, expected Array or Value.");

        Token = token;
        Parent = parent;
    }

    /// <summary>
    /// Constructor for the purpose of internal use
    /// only, to create new Entry objects using Attribs
    /// on Properties
    /// </summary>
    internal ConfigEntry(
        ConfigNode parent,
        ConfigEntryDescriptorAttribute info)
    {
        Parent = parent;

        // The entry's Name is the last path segment, e.g. "Application/User
        // Preferences/Video/Quality" gives "Quality".
        var pathNodes = info.Path.Split(PathDelimiter);

        Token = new JObject
        {
            new JProperty(nameof(Name), pathNodes.Last() ?? ""),
            new JProperty(nameof(ReadLevel), info.ReadLevel.ToString()),
            new JProperty(nameof(WriteLevel), info.WriteLevel.ToString()),
            new JProperty("Units", info.UnitType.ToString()),
            new JProperty(nameof(Limits), info.Limits),
            new JProperty(nameof(Format), info.Format)
        };

        if (!string.IsNullOrWhiteSpace(info.Description))
            Token[nameof(Description)] = info.Description;

        // An array entry type wraps the default in a JArray, so IsArray and GetValues/SetValues
        // apply; otherwise a single JValue is stored.
        if (info.EntryType.IsArray)
        {
            Token["Value"] = new JArray(info.DefaultValue);
        }
        else
        {
            Token["Value"] = new JValue(info.DefaultValue);
        }
    }

    #region Properties
    /// <summary>
    /// A missing or unparsable level falls back to UserLevel.Normal; UnitType below falls back to
    /// None, and the string properties fall back to empty.
    /// </summary>
    public UserLevel ReadLevel => Enum.TryParse(Token.Value<string>(nameof(ReadLevel)), out UserLevel _ret) ? _ret : UserLevel.Normal;

    private UserLevel WriteLevel => Enum.TryParse(Token.Value<string>(nameof(WriteLevel)), out UserLevel _ret) ? _ret : UserLevel.Normal;

    private UnitType UnitType => Enum.TryParse(Token.Value<string>("Units"), out UnitType _ret) ? _ret : UnitType.None;

    public string Limits => Token.Value<string>(nameof(Limits)) ?? string.Empty;

    private string Format => Token.Value<string>(nameof(Format)) ?? string.Empty;

    public bool IsArray => Token["Value"] is JArray;

    public bool IsEnum
    {
        get
        {
            var limits = Limits;
            // A Limits value wrapped in braces, such as "{HD|4K}", marks an enumerated entry.
            return limits.StartsWith('{') && limits.EndsWith('}');
        }
    }

    /// <summary>
    /// For arrays the type is taken from the first element only.
    /// </summary>
    public Type ValueType => GetValueType(IsArray ? Token["Value"]?[0] : Token["Value"]);

    /// <summary>
    /// Date tokens report string. A null token, or a type not listed here, throws.
    /// </summary>
    private static Type GetValueType(JToken? val) => val?.Type switch
    {
        JTokenType.Integer => typeof(int),
        JTokenType.String => typeof(string),
        JTokenType.Date => typeof(string),
        JTokenType.Boolean => typeof(bool),
        JTokenType.Float => typeof(double),
        _ => throw ExceptionHelper.Log(
            new ArgumentOutOfRangeException($"JToken type '{val?.Type}' not supported."))
    };

    /// <summary>
    /// An empty array reports false for every IsTokenValue check, since there is no first element
    /// to inspect.
    /// </summary>
    public bool IsTokenValueInteger => Token["Value"] is JArray _array
        ? _array.Count != 0 && _array[0].Type == JTokenType.Integer
        : Token["Value"].Type == JTokenType.Integer;

    public bool IsTokenValueDouble => Token["Value"] is JArray _array
        ? _array.Count != 0 && _array[0].Type == JTokenType.Float
        : Token["Value"].Type == JTokenType.Float;

    public bool IsTokenValueString => Token["Value"] is JArray _array
        ? _array.Count != 0 && (_array[0].Type == JTokenType.String || _array[0].Type == JTokenType.Date)
        : Token["Value"].Type == JTokenType.String || Token["Value"].Type == JTokenType.Date;

    public bool IsTokenValueBool => Token["Value"] is JArray _array
        ? _array.Count != 0 && _array[0].Type == JTokenType.Boolean
        : Token["Value"].Type == JTokenType.Boolean;

    #endregion

    /// <summary>
    /// An Inactive property set to true blocks reading.
    /// </summary>
    public T GetValue<T>()
    {
        // Every entry under the same root shares this one lock, so reads and writes across the
        // whole tree are serialized.
        lock ((Root as ConfigRoot)!.SyncRoot)
        {
            // The match is exact: a stored Integer has ValueType int, so GetValue<double>() on it
            // throws. Only T = object bypasses the type check.
            if (!IsArray && (ValueType == typeof(T) || typeof(T) == typeof(object)))
            {
                if (Inactive)
                    throw ExceptionHelper.Log(new ArgumentNullException($"Value from {Name} is currently marked as inactive."));

                return Token["Value"].Value<T>()
                    ?? throw ExceptionHelper.Log(new ArgumentNullException($"Unable to get value from {Name}"));
            }

            throw ExceptionHelper.Log(
                    new ArgumentException(IsArray ? "Stored value is an array, use GetValues." : $"Incorrect value type, expected {ValueType}."));
        }
    }

    public IEnumerable<T> GetValues<T>()
    {
        lock ((Root as ConfigRoot)!.SyncRoot)
        {
            if (IsArray && (ValueType == typeof(T) || typeof(T) == typeof(object)))
            {
                if (Inactive)
                    throw ExceptionHelper.Log(new ArgumentNullException($"Value from {Name} is currently marked as inactive."));

                // The values are copied into a list while the lock is held, so callers never
                // enumerate the live token.
                return Token["Value"].Values<T>().Cast<T>().ToList();
            }

            throw ExceptionHelper.Log(
                    new ArgumentException(!IsArray ? "Stored value is not an array, use GetValue." : $"Incorrect value type, expected {ValueType}."));
        }
    }

    public void SetValue<T>(T value)
    {
        var _root = (ConfigRoot) Root;
        string path;

        lock (_root.SyncRoot)
        {
            if (!IsArray && (ValueType == typeof(T) || typeof(T) == typeof(object)))
            {
                // The value is checked against Limits before the null check and before the write.
                // A failure here leaves the stored token unchanged.
                value.ValidateValue(Limits, IsTokenValueInteger);

                Token[nameof(Token.Value)] = JToken.FromObject(
                                      value ??
                                      throw ExceptionHelper.Log(
                                          new ArgumentNullException($"Cannot set value for '{Name}' to null.")));

                // The path is captured under the lock so the event can be raised after the lock is
                // released.
                path = Path;
            }
            else
            {
                throw ExceptionHelper.Log(
                    new ArgumentException(IsArray ? "Stored value is an array, use SetValues." : $"Incorrect value type, expected {ValueType}."));
            }                
        }

        // Handlers run without SyncRoot held.
        _root.RaiseEntryChanged(path);
    }


    public void SetValues<T>(IEnumerable<T> values)
    {
        var _root = (ConfigRoot) Root;
        string path;

        lock (_root.SyncRoot)
        {
            var valueList = values.ToList();

            // Reading the size goes through GetValues, so its array, type and Inactive checks
            // apply first.
            var currentSize = GetValues<T>().Count();

            if (IsArray && (ValueType == typeof(T) || typeof(T) == typeof(object)))
            {
                // The array length is fixed: with 3 stored values, passing 2 or 4 throws.
                if (valueList.Count == currentSize)
                {
                    if (!valueList.ValidateValues(GetValues<T>().Count(), Limits, IsTokenValueInteger))
                        throw ExceptionHelper.Log(new ArgumentException($"Value in '{string.Join(",", valueList)}' is not within the expected limits: {Limits}."));

                    // The whole array is replaced, not updated element by element.
                    Token[nameof(Token.Value)] = JArray.FromObject(valueList);

                    path = Path;
                }
                else
                {
                    throw ExceptionHelper.Log(
                        new ArgumentException($"Incoming array size { valueList.Count } does not match stored array size { currentSize }"));
                }
            }
            else
                throw ExceptionHelper.Log(
                    new ArgumentException(!IsArray ? "Stored value is not an array, use SetValue." : $"Incorrect value type, expected {ValueType}."));
        }

        _root.RaiseEntryChanged(path);
    }

    /// <summary>
    /// A new snapshot is built from the current token on every access, so later writes don't update
    /// one already returned.
    /// </summary>
    public ConfigEntryMetaData ConfigEntryMetaData =>

        new(Token,
            Description,
            UnitType,
            Limits,
            ReadLevel,
            WriteLevel,
            Format,
            IsTokenValueInteger);

    /// <summary>
    /// Each property of this token is compared with the same-named property of the other. A
    /// difference in Value alone is allowed. Properties that exist only on the other token are not
    /// checked.
    /// </summary>
    public bool IsInfoEquivalent(ConfigEntry other)
    {
        if (Token is not JObject _thisToken || other.Token is not JObject _otherToken)
            return false;

        List<JProperty> _propDiff =
            _thisToken
                .Properties()
                .Where(_thisPropItem =>
                    !JToken.DeepEquals(_thisPropItem.Value, _otherToken[_thisPropItem.Name])).ToArray().ToList();

        // For example, the same Name, Limits and Description with a different Value gives true. A
        // changed Description gives false.
        if (!_propDiff.Any() || _propDiff.Count() == 1 && _propDiff[0].Name == nameof(Token.Value))
            return true;

        return false;
    }
}
