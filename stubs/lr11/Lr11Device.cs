// Stand-in for the generation-11 LR head (the device itself): its mirrors' position, configs, properties,
// environment sensors, health codes and counters, which the gRPC services in Lr11Services.cs serve.
using Newtonsoft.Json.Linq;
using Range = AlbeNex.LR.Geom11.Range;

namespace Lr11StandIn;

internal sealed class Lr11Device
{
    private readonly object _lock = new();
    private readonly JObject _configs;
    private readonly JObject _properties;
    private readonly Dictionary<string, double> _environment;
    private readonly DateTime _started = DateTime.UtcNow;
    private JObject? _factoryConfigs;
    private (double Az, double El, double Range) _position = (0, 0, 2);
    private int _moves, _trajectories;
    private bool _parked = true;

    public Lr11Device(JObject data)
    {
        _configs = (JObject)data["Configs"]!;
        _properties = (JObject)data["Properties"]!;
        _environment = data["Environment"]!.ToObject<Dictionary<string, double>>()!;
        HealthCodeDescriptions = data["HealthCodeDescriptions"]!.ToObject<Dictionary<uint, string>>()!;
        ActiveHealthCodes = data["ActiveHealthCodes"]!.ToObject<HashSet<uint>>()!;
        Focus();
    }

    public static Lr11Device Load(string path) => new(JObject.Parse(File.ReadAllText(path)));

    public Dictionary<uint, string> HealthCodeDescriptions { get; }
    public HashSet<uint> ActiveHealthCodes { get; }
    /// <summary>The focus stage, in counts; the head focuses at the range of each move.</summary>
    public int FocusStage { get; private set; } = -1;
    /// <summary>True while a trajectory runs (the head's scan flag).</summary>
    public bool Scanning { get; private set; }
    /// <summary>The keep-alive stream holding the head and its host, or null.</summary>
    public object? Holder { get; set; }
    public string? Owner { get; set; }
    public string? OwnerIp { get; set; }
    public object Lock => _lock;

    public (double Az, double El, double Range) Position
    {
        get { lock (_lock) return _position; }
    }

    public Dictionary<string, double> Environment
    {
        get { lock (_lock) return new Dictionary<string, double>(_environment); }
    }

    public void SetEnvironment(string key, double value)
    {
        lock (_lock) _environment[key] = value;
    }

    /// <summary>Moves the mirrors; a NaN component keeps its current value.</summary>
    public void MoveTo(double az, double el, double range)
    {
        lock (_lock)
        {
            _position = (double.IsNaN(az) ? _position.Az : az, double.IsNaN(el) ? _position.El : el,
                double.IsNaN(range) ? _position.Range : range);
            _moves++;
            _parked = false;
            Focus();
        }
    }

    public void BeginScan()
    {
        lock (_lock) { Scanning = true; _trajectories++; _parked = false; }
    }

    public void EndScan(double az, double el, double range)
    {
        lock (_lock) { _position = (az, el, range); Scanning = false; Focus(); }
    }

    /// <summary>Sets the focus stage to the range, by the focus constants of the firmware settings.</summary>
    private void Focus()
    {
        double Constant(string name) => FindConfigEntry("FirmwareSettings/Focus Constants/" + name)!["Value"]!.Value<double>();
        FocusStage = Range.RgToCnt(_position.Range, Constant("A"), Constant("B"), Constant("C"));
    }

    /// <summary>Runs one JSON command of ExecuteCommand and returns the JSON reply.</summary>
    public string Execute(string json)
    {
        var request = JObject.Parse(json);
        var command = (string?)request["Command"];
        lock (_lock)
        {
            JObject reply = command switch
            {
                "GetConfig" => GetConfig((string?)request["RootConfig"]),
                "SetConfig" => SetEntries("SetConfig", "ConfigChanges", (JObject)request["ConfigChanges"]!, FindConfigEntry),
                "GetProperty" => GetProperties(request["Properties"]!.Values<string>()),
                "SetProperty" => SetEntries("SetProperty", "Properties", (JObject)request["PropertyChanges"]!, FindProperty),
                "UpdateFactoryConfig" => UpdateFactoryConfig(),
                "GetOdometerInfo" => new JObject { ["Success"] = true, ["Value"] = OdometerText() },
                "ParkFirmware" => Park(),
                "Home" => Home((string?)request["HomeCommand"]),
                _ => new JObject { ["Success"] = false, ["Error"] = $"Unknown command '{command}'", ["ErrorCode"] = 1 },
            };
            reply["Command"] = command;
            return reply.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    private JObject GetConfig(string? root) =>
        root != null && _configs[root] is JObject config
            ? new JObject { ["RootConfig"] = root, ["Config"] = config.DeepClone() }
            : new JObject { ["Error"] = $"Unknown root config '{root}'", ["ErrorCode"] = 2 };

    /// <summary>Finds the config entry of a path such as "DesktopSettings/Video/Azimuth Offset".</summary>
    private JObject? FindConfigEntry(string path)
    {
        var names = path.Split('/');
        JToken? node = _configs[names[0]];
        foreach (var name in names.Skip(1))
        {
            node = (node?["Value"] as JArray)?.FirstOrDefault(c => (string?)c["Name"] == name);
        }
        // A node holds objects in its Value array; an entry holds a value or an array of values.
        return node is JObject entry && !(entry["Value"] is JArray list && list.FirstOrDefault() is JObject) ? entry : null;
    }

    private JObject? FindProperty(string key) =>
        _properties.ContainsKey(key) ? new JObject { ["Value"] = _properties[key]!.DeepClone() } : null;

    /// <summary>Sets each named value that exists with a value of the same JSON type.</summary>
    private JObject SetEntries(string command, string listName, JObject changes, Func<string, JObject?> find)
    {
        var results = new JObject();
        var all = true;
        foreach (var (path, value) in changes)
        {
            var entry = find(path);
            var old = entry?["Value"];
            var sameType = old != null && value != null && (old.Type == value.Type ||
                (old.Type == JTokenType.Float && value.Type == JTokenType.Integer));
            if (!sameType)
            {
                all = false;
                results[path] = new JObject { ["Success"] = false, ["Error"] = entry == null ? $"No entry '{path}'" : $"'{path}' takes a {old!.Type}" };
                continue;
            }
            var stored = old!.Type == JTokenType.Float ? new JValue(value!.Value<double>()) : value!.DeepClone();
            if (command == "SetProperty") _properties[path] = stored; else entry!["Value"] = stored;
            results[path] = new JObject { ["Success"] = true, ["Value"] = stored.DeepClone() };
        }
        return new JObject { [command] = new JObject { ["Success"] = all, [listName] = results } };
    }

    private JObject GetProperties(IEnumerable<string?> keys)
    {
        var results = new JObject();
        foreach (var key in keys.OfType<string>())
        {
            results[key] = _properties.ContainsKey(key)
                ? new JObject { ["Success"] = true, ["Value"] = _properties[key]!.DeepClone() }
                : new JObject { ["Success"] = false, ["Error"] = $"No property '{key}'" };
        }
        return new JObject { ["GetProperty"] = new JObject { ["Properties"] = results } };
    }

    /// <summary>Keeps the present configs as the factory configuration.</summary>
    private JObject UpdateFactoryConfig()
    {
        _factoryConfigs = (JObject)_configs.DeepClone();
        return new JObject { ["Success"] = true };
    }

    private string OdometerText() =>
        $"Moves: {_moves}; Trajectories: {_trajectories}; Up: {(DateTime.UtcNow - _started).TotalSeconds:F0} s; " +
        $"Factory config saved: {(_factoryConfigs != null ? "yes" : "no")}";

    /// <summary>Parking turns the mirrors to their rest position (az 0, el 0).</summary>
    private JObject Park()
    {
        _position = (0, 0, _position.Range);
        _parked = true;
        return new JObject { ["Success"] = true };
    }

    /// <summary>Homing sets the homed axes to their switch position (0).</summary>
    private JObject Home(string? axis)
    {
        switch (axis)
        {
            case "HomeAll": _position = (0, 0, _position.Range); FocusStage = 0; break;
            case "HomeAz": _position = (0, _position.El, _position.Range); break;
            case "HomeEl": _position = (_position.Az, 0, _position.Range); break;
            case "HomeFs": FocusStage = 0; break;
            case "AzSeparation" or "ElSeparation": break;
            default: return new JObject { ["Success"] = false, ["Error"] = $"Unknown home command '{axis}'", ["ErrorCode"] = 3 };
        }
        return new JObject { ["Success"] = true, ["Separation"] = 0.0 };
    }

    public bool Parked
    {
        get { lock (_lock) return _parked; }
    }
}
