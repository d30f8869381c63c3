using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Common11.Settings.Config;

/// <summary>
/// Shared base for nodes and entries; all metadata lives in the wrapped JSON token.
/// </summary>
internal abstract class ConfigBase
{
    #region Constructors

    protected ConfigBase()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The Token container for the json object.
    /// </summary>
    public JToken Token { get; protected set; } = new JObject();

    /// <summary>
    /// Null only for the root; Path and Root both walk this chain.
    /// </summary>
    protected ConfigNode Parent { get; set; }

    /// <summary>
    /// The name of this node. Must be the last element of the 'Path'
    /// </summary>
    public string Name => Token.Value<string>(nameof(Name)) ?? throw ExceptionHelper.Log(
        new Exception("Config object must have a name"));

    /// <summary>
    /// The path to this node, where delimiter [/] and
    /// The path is just the concatenation of parent node's <see cref="Name"/> and the local Name. If the parent is null
    /// the path will be pulled from <see cref="Name"/>.
    /// </summary>
    public string Path => Parent switch
    {
        null => Name,
        _ => Parent.Path + $"{PathDelimiter}{Name}"
    };

    /// <summary>
    /// The delimiter to be used to determine mandatory Path Node levels.
    /// </summary>
    protected const string PathDelimiter = "/";

    /// <summary>
    /// The root node as found by recursively checking Parent until a null value is returned.
    /// </summary>
    public IConfigNode Root => Parent switch
    {
        null => (ConfigRoot) this,
        _ => Parent.Root
    };

    /// <summary>
    /// The description meta data for this config object.
    /// If no description exists '' will be returned.
    /// </summary>
    public string Description
    {
        // A missing description reads as an empty string rather than null.
        get => Token.Value<string>(nameof(Description)) ?? string.Empty;
        set => Token[nameof(Description)] = value;
    }

    /// <summary>
    /// Whether this entry is inactive
    /// </summary>
    public bool Inactive
    {
        // A missing flag reads as false.
        get => Token.Value<bool>(nameof(Inactive));
        set => Token[nameof(Inactive)] = value;
    }

    #endregion

    /// <summary>
    /// Returns the raw JSON of the token, including its metadata.
    /// </summary>
    public override string ToString()
    {
        return Token.ToString();
    }
}
