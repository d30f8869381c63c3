/*
 * Reads text and JSON embedded as manifest resources of this assembly.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using System.Reflection;

namespace AlbeNex.LR.UI11.Utils;

internal class ResourceLoader
{
    public static string LoadStringResource(string resourceName)
    {
        var assembly = Assembly.GetExecutingAssembly();
        // The name must be the full manifest name. A missing resource gives a null stream and then
        // a FileNotFoundException.
        using var stream = assembly.GetManifestResourceStream(resourceName);
        if (stream == null)
        {
            throw new FileNotFoundException($"Resource {resourceName} not found.");
        }

        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    public static JObject LoadJsonResource(string resourceName)
    {
        string jsonContent = LoadStringResource(resourceName);
        // JObject.Parse throws if the text is not a JSON object, for example when it is an array.
        return JObject.Parse(jsonContent);
    }
}
