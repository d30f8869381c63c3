/*
 * Base result for a measured target, holding the success flag, message, identifiers and filtered
 * scan points, and able to serialise itself to JSON. ToJson walks the runtime type's public
 * properties, so output geometry declared on derived results is included. Each property marked
 * GeApiOutputGeometry becomes a name/type/value entry built by BuildMetaData. A property that
 * cannot be read is logged and left out, rather than failing the whole serialisation.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.GE.GeImpl;

class TargetResult
{
    public bool Success { get; set; }
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Each result gets its own fresh Guid, separate from TargetGuid, which identifies the target
    /// the result came from.
    /// </summary>
    public Guid Guid { get; set; } = Guid.NewGuid();
    public string TargetName { get; set; } = string.Empty;
    public Guid TargetGuid { get; set; }
    public List<ScanPoint> ScanData { get; set; } = [];
    
    [GeApiOutputGeometry("IsPartialResult")]
    public bool IsPartialResult { get; set; }

    public JObject ToJson()
    {
        var arrOutMetaData = new JArray();
        // Using GetType() instead of the base type is what picks up subclass properties such as
        // MeasuredPoint and Quality.
        var props = GetType().GetProperties();
        foreach (var pi in props)
        {
            var apiAttr = pi.GetCustomAttribute<GeApiOutputGeometryAttribute>();
            if (apiAttr == null) 
                continue;
            var metaData = BuildMetaData(pi, apiAttr.ApiName);
            if (metaData != null) arrOutMetaData.Add(metaData);
        }

        var jResult = new JObject();
        jResult.Add("Success", Success);
        jResult.Add("TargetName", TargetName);
        jResult.Add("Guid", Guid.ToString());
        jResult.Add("TargetGuid", TargetGuid.ToString());
        // Message is written under the key ErrorMessage on success as well as on failure.
        jResult.Add("ErrorMessage", Message);
        jResult.Add("OutputGeometry", arrOutMetaData);
        return jResult;
    }

    /// <summary>
    /// Returns null when a handled type reads as null, since the thrown InvalidOperationException
    /// is caught, or when reading the property fails in any other way. The caller then skips that
    /// entry.
    /// </summary>
    JObject? BuildMetaData(System.Reflection.PropertyInfo pi, string name)
    {
        try
        {
            var metaData = new JObject { { "Name", name } };

            if (pi.PropertyType == typeof(double))
            {
                metaData.Add("Type", "double");
                metaData.Add("Value", (double) (pi.GetValue(this) ?? throw new InvalidOperationException()));
            }
            else if (pi.PropertyType == typeof(int))
            {
                metaData.Add("Type", "int");
                metaData.Add("Value", (int) (pi.GetValue(this) ?? throw new InvalidOperationException()));
            }
            else if (pi.PropertyType == typeof(bool))
            {
                metaData.Add("Type", "bool");
                metaData.Add("Value", (bool) (pi.GetValue(this) ?? throw new InvalidOperationException()));
            }
            else if (pi.PropertyType == typeof(Vector3D))
            {
                metaData.Add("Type", "Vector3D");
                var v = (Vector3D) (pi.GetValue(this) ?? throw new InvalidOperationException());
                // A Vector3D is written as a JSON array of its Values.
                metaData.Add("Value", new JArray(v.Values));
            }
            else if (pi.PropertyType == typeof(AzElRange))
            {
                // AzElRange values are converted to Cartesian and labelled Point3D, so consumers
                // receive coordinates rather than angles.
                metaData.Add("Type", "Point3D");
                var aer = (AzElRange) (pi.GetValue(this) ?? throw new InvalidOperationException());
                metaData.Add("Value", new JArray(aer.ToPoint3D().Values));
            }
            else
            {
                // Any other type is stringified, with an empty string for null, and a warning is
                // logged so that unexpected property types show up in the logs.
                metaData.Add("Type", "Unknown");
                metaData.Add("Value", pi.GetValue(this)?.ToString() ?? "");
                LogManager.GetLogger().Warn(
                    $"Unknown target result property type: {pi.PropertyType.Name} for target {TargetName}");
            }

            return metaData;
        }
        catch (Exception ex)
        {
            LogManager.GetLogger().Warn(
                $"Error setting target result property type: {pi.PropertyType.Name} for target {TargetName}. Error was: {ex.Message}");
        }

        return null;
    }
}
