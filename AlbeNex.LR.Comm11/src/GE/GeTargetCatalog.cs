/*
 * Uses reflection to describe every type in the GeTarget assembly that carries GeApiTarget. For
 * each one it records the API name and lists its input geometry and measurement settings, with
 * type names and defaults, as JSON, and it also keeps a map from API name to type. Defaults are
 * read from a freshly constructed instance of each type. The static constructor runs Init once,
 * and Init may be called again. Each build replaces the map and the JSON together in one immutable
 * snapshot, so readers never pair a map from one build with JSON from another.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace AlbeNex.LR.Comm11.GE;

internal static class GeTargetCatalog
{
  private sealed record CatalogSnapshot(IReadOnlyDictionary<string, Type> TargetTypes, string Json);

  /// <summary>
  /// Starts as an empty map and an empty string, which is what readers get if every Init attempt
  /// fails.
  /// </summary>
  private static CatalogSnapshot _snapshot = new CatalogSnapshot(
    new ReadOnlyDictionary<string, Type>(new Dictionary<string, Type>()),
    string.Empty
    );

  static GeTargetCatalog()
  {
    Init();
  }

  /// <summary>
  /// These Volatile reads pair with the Volatile.Write in Init, so a snapshot published on one
  /// thread is seen whole on another.
  /// </summary>
  public static string AsJson => Volatile.Read(ref _snapshot).Json;

  public static IReadOnlyDictionary<string, Type> TargetTypes => Volatile.Read(ref _snapshot).TargetTypes;

  public static void Init()
  {
    try
    {
      // The main idea here is to provide a reliable serialization of GE target data.
      // We use the GeApi* attributes to control the proper json field names and values.
      var geometryType = typeof(GeTarget);
      var geometryTypes = geometryType.Assembly.GetTypes();
      var targetTypeList = new JArray();
      var catalogObj = new JObject(new JProperty("TargetTypes", targetTypeList));
      var targetTypeMap = new Dictionary<string, Type>();
      foreach (var targetType in geometryTypes.Where(ty => ty.GetCustomAttribute<GeApiTargetAttribute>() != null))
      {
        // A duplicate API name overwrites the earlier map entry but still adds a second entry to
        // the JSON list.
        var name = targetType.GetCustomAttribute<GeApiTargetAttribute>()?.ApiName ?? throw new Exception("code logic error");
        targetTypeMap[name] = targetType;
        // Each target type needs a parameterless constructor and must implement ITarget. Any
        // exception here aborts the whole build.
        var inst = Activator.CreateInstance(targetType) as ITarget ?? throw new Exception("code logic error");
        var geomRoot = new JProperty("Name", name);
        var geomInfo = new JArray(targetType.GetProperties()
          .Where(p => p.GetCustomAttribute<GeApiInputGeometryAttribute>() != null)
          .Select(p => MakeGeomInfo(p, inst))
          );

        var measRoot = new JArray(targetType.GetProperties()
          .Where(p => p.GetCustomAttribute<GeApiMeasurementSettingAttribute>() != null)
          .Select(p => MakeGeomInfo(p, inst))
          );
        targetTypeList.Add(new JObject(
          geomRoot,
          new JProperty("InputGeometry", geomInfo),
          new JProperty("MeasurementSettings", measRoot)
          ));
      }
      Volatile.Write(ref _snapshot, new CatalogSnapshot(
        new ReadOnlyDictionary<string, Type>(targetTypeMap),
        catalogObj.ToString(Formatting.Indented)
        ));

    }
    catch (Exception exc)
    {

      // The exception is logged as a warning and not rethrown, so the previously published
      // snapshot stays in place.
      LogManager.GetLogger().Warn("Unable to construct GE Target Catalog json string: " + exc.Message);
    }
  }

  /// <summary>
  /// Every listed property needs a GeApiName attribute for its name. The Deprecated flag is added
  /// only when GeApiDeprecated is present, as on Stacking and IDCMethod.
  /// </summary>
  internal static JObject MakeGeomInfo(PropertyInfo p, ITarget i)
  {
    var rv = new JObject(
      new JProperty("Name", p.GetCustomAttribute<GeApiNameAttribute>()?.ApiName ?? throw new Exception("code logic error")),
      new JProperty("Type", MakeTypeString(p)),
      new JProperty("Default", MakeDefaultValue(p, i))
      );
    if (p.GetCustomAttribute<GeApiDeprecatedAttribute>() != null)
    {
      rv.Add(new JProperty("Deprecated", true));
    }
    return rv;
  }
  internal static string MakeTypeString(PropertyInfo p)
  {
    var ty = p.PropertyType;
    if (ty == typeof(double))
    {
      return "double";
    }
    else if (ty == typeof(int))
    {
      return "int";
    }
    else if (ty == typeof(bool))
    {
      return "bool";
    }
    else if (ty == typeof(Vector3D))
    {
      return "Vector3D";
    }
    else if (ty == typeof(AzElRange))
    {
      // AzElRange properties are reported as Point3D, matching MakeDefaultValue, which converts
      // their defaults with ToPoint3D.
      return "Point3D";
    }
    else if (ty.IsEnum)
    {
      // Enums are described as int, and MakeDefaultValue writes their default as the integer
      // value.
      return "int";
    }
    else if (ty == typeof(double[,]))
    {
      // The column count comes from a fresh instance's default array, so a property whose default
      // is null throws here. A 4-column default gives "double[,4]".
      var inst = Activator.CreateInstance(p.DeclaringType!)!;
      var arr = p.GetValue(inst) as double[,];
      var dim2 = arr!.GetLength(1);
      return $"double[,{dim2}]";
    }
    else
    {
      throw new Exception("code logic error");
    }
  }
  internal static object MakeDefaultValue(PropertyInfo p, ITarget i)
  {
    var ty = p.PropertyType;
    // A null getter result, such as an unset reference-type property, is rejected rather than
    // written as JSON null.
    var valueMaybe = p.GetMethod?.Invoke(i, null);
    if (valueMaybe == null)
    {
      throw new Exception("code logic error");
    }
    var value = valueMaybe!;
    if (ty == typeof(double))
    {
      return (double)value;
    }
    else if (ty == typeof(int))
    {
      return (int)value;
    }
    else if (ty == typeof(bool))
    {
      return (bool)value;
    }
    else if (ty == typeof(Vector3D))
    {
      return new JArray(((Vector3D)value).Values);
    }
    else if (ty == typeof(AzElRange))
    {
      return new JArray(((AzElRange)value).ToPoint3D().Values);
    }
    else if (ty.IsEnum)
    {
      return (int)value;
    }
    else if (ty == typeof(double[,]))
    {
      // Array-valued defaults are always written as an empty JSON array, whatever the instance
      // holds.
      return new JArray();
    }
    else
    {
      throw new Exception("code logic error");
    }
  }
}
