/*
 * Stores objects as indented JSON inside a wrapper with Type and Data fields and loads them back,
 * either checked against an expected type name or untyped.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace AlbeNex.LR.Comm11.Utils;

internal partial class JsonWrapper<T>
{
    public required string Type { get; init; }
    public string? Creator { get; init; }
    public DateTime CreationTime { get; init; }
    public required T? Data { get; init; }
}

internal abstract class FileIO
{
    public static bool Save<T>(string path, T value, string? objectName = null, JsonSerializerSettings? settings = null)
    {
        var jsonData = new JsonWrapper<T>(value, objectName);

        File.WriteAllText(path, JsonConvert.SerializeObject(jsonData, Formatting.Indented, settings));
        // Success is judged only by the file existing after the write.
        return File.Exists(path);
    }

    public static T? Load<T>(string path, string? objectName = null) where T : class
    {
        // For Load<DriveFile> with no objectName the expected Type is "LR.DriveFile"; a missing
        // Type, a different Type or a null Data each throw InvalidOperationException.
        string type = "LR." + (objectName ?? typeof(T).Name);

        var root = JToken.Parse(File.ReadAllText(path));
        if (root["Type"]?.ToString() is not { } loadedType)
            throw new InvalidOperationException("Loaded file does not have a 'Type' field");

        if (loadedType != type)
            throw new InvalidOperationException($"Type of loaded file is {loadedType}, expected {type}");

        return root["Data"]?.ToObject<T>() ?? throw new InvalidOperationException($"Parsing {loadedType} failed");
    }

    public static Tuple<string?, JToken?> Load(string fileName)
    {
        var root = JToken.Parse(File.ReadAllText(fileName));
        string? loadedType = root["Type"]?.ToString();
        var data = (loadedType != null) ? root["Data"] : null;

        // The prefix check ignores case, so "lr.DriveFile" also becomes "DriveFile"; Data is
        // returned only when Type is present.
        if (loadedType != null && loadedType.StartsWith("LR.", true, null))
            loadedType = loadedType[3..];

        return new Tuple<string?, JToken?>(loadedType, data);
    }
}
