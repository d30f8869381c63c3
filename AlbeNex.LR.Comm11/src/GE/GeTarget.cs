/*
 * Converts between typed ITarget objects and a loose form that holds a type name, a name, a Guid
 * and two string-keyed dictionaries. Target types are found by reflection over this assembly
 * through GeApiTargetAttribute.ApiName, and public properties are mapped through
 * GeApiInputGeometryAttribute and GeApiMeasurementSettingAttribute. InitThisFromITarget reads an
 * instance's property values into the dictionaries. ToITarget builds a fresh instance and writes
 * the dictionary values back through setters, passing each through CopyVal. Enum-typed measurement
 * settings are stored as int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.GE
{
    internal class GeTarget
    {
        public GeTarget()
        {
            TargetType = "";
            Name = "Unnamed Target";
            Guid = Guid.NewGuid();
            InputGeometry = new Dictionary<string, object>();
            MeasurementSettings = new Dictionary<string, object>();
        }

        /// <summary>
        /// Looks up the type by API name and throws ArgumentException when none matches. Otherwise
        /// it creates a default instance with the parameterless constructor and copies its name,
        /// Guid and property values into this object, so the dictionaries start out holding that
        /// type's defaults.
        /// </summary>
        public GeTarget(string targetType) : this()
        {
            var t = TargetNameToTargetType(targetType);
            if (t == null)
            {
                throw ExceptionHelper.Log(new ArgumentException($"Target type '{targetType}' not valid"), logLevel: LogLevel.Error);
            }

            Name = $"Unnamed {targetType}";
            var initializeMe = Activator.CreateInstance(t) as ITarget ??
                               throw new Exception("code logic error");

            InitThisFromITarget(initializeMe);
        }

        public string Name { get; set; }
        public string TargetType { get; set; }
        public Guid Guid { get; set; }
        public Dictionary<string, object> InputGeometry { get; }
        public Dictionary<string, object> MeasurementSettings { get; }

        /// <summary>
        /// The query is lazy, so every enumeration rescans all assembly types. An attributed type
        /// whose ApiName is null throws InvalidOperationException during enumeration, not when the
        /// property is read.
        /// </summary>
        public static IEnumerable<string> AvailableTargetTypes
        {
            get
            {
                var targetTypeNames =
                    typeof(GeTarget).Assembly.GetTypes()
                        .Where(ty => ty.GetCustomAttribute<GeApiTargetAttribute>() != null)
                        .Select(ty => ty.GetCustomAttribute<GeApiTargetAttribute>()!.ApiName ??
                                      throw new InvalidOperationException("code logic error."));
                return targetTypeNames;
            }
        }

        /// <summary>
        /// Returns null when no attributed type matches. The comparison uses string ==, which is
        /// ordinal and case-sensitive.
        /// </summary>
        internal static Type? TargetNameToTargetType(string name)
        {
            return typeof(GeTarget).Assembly.GetTypes()
                .FirstOrDefault(ty => (ty.GetCustomAttribute<GeApiTargetAttribute>()?.ApiName ?? string.Empty) == name);
        }

        /// <summary>
        /// Throws for any type that does not carry GeApiTargetAttribute, so this method never
        /// returns null.
        /// </summary>
        internal static string TargetTypeToTargetName(Type t)
        {

            var name = t.GetCustomAttribute<GeApiTargetAttribute>()?.ApiName ??
                throw new Exception($"Type {t.Name} is not a target type");
            return name;
        }

        /// <summary>
        /// Requires TargetType to name a known target type. Properties whose key is missing from a
        /// dictionary keep the defaults set by the new instance's constructor.
        /// </summary>
        internal ITarget ToITarget()
        {
            var t = TargetNameToTargetType(TargetType);
                if (t == null)
            {
                throw ExceptionHelper.Log(new Exception($"Target type '{TargetType}' not valid"), logLevel: LogLevel.Error);
            }

            var result = Activator.CreateInstance(t) as ITarget
                         ?? throw new Exception($"Unable to instantiate target type {t.Name}");

            // GetSetMethod(true) also finds a non-public setter. If the property or its setter is
            // absent, the Guid step is skipped without an error.
            t.GetProperty(nameof(ITarget.Guid))?.GetSetMethod(true)?.Invoke(result, [Guid]);
            result.Name = Name;

            // Only public properties are scanned. The input geometry pass runs before the
            // measurement-setting pass, so a property carrying both attributes ends up with the
            // setting value.
            foreach (var p in t.GetProperties())
            {
                var inputGeomAttr = p.GetCustomAttribute<GeApiInputGeometryAttribute>();

                if (inputGeomAttr != null && InputGeometry.TryGetValue(inputGeomAttr.ApiName, out var val))
                        p.GetSetMethod(true)?.Invoke(result, [CopyVal(val)]);
            }

            foreach (var p in t.GetProperties())
            {
                var measurementSettingAttr = p.GetCustomAttribute<GeApiMeasurementSettingAttribute>();

                if (measurementSettingAttr != null && MeasurementSettings.TryGetValue(measurementSettingAttr.ApiName, out var val))
                        p.GetSetMethod(true)?.Invoke(result, [CopyVal(val)]);
            }

            return result;
        }

        internal GeTarget(ITarget from) : this()
        {
            InitThisFromITarget(from);
        }

        private void InitThisFromITarget(ITarget from)
        {
            // TargetTypeToTargetName itself throws when the runtime type lacks
            // GeApiTargetAttribute.
            TargetType =  TargetTypeToTargetName(from.GetType()) ??
                          throw ExceptionHelper.Log(new Exception($"Target type {from.GetType().Name} is not valid for a GeTarget"), logLevel: LogLevel.Error);
            Name = from.Name;
            Guid = from.Guid;

            // Clearing first ensures that no keys from an earlier initialisation survive.
            InputGeometry.Clear();
            MeasurementSettings.Clear();

            foreach (var p in from.GetType().GetProperties())
            {
                // Deprecated properties are never exported, so the dictionaries lack their keys
                // and ToITarget leaves them at their defaults unless a caller adds the key.
                if (p.GetCustomAttribute<GeApiDeprecatedAttribute>() != null) // skip deprecated properties
                    continue;

                var inputGeomAttr = p.GetCustomAttribute<GeApiInputGeometryAttribute>();

                // A property whose getter returns null, or which has no getter, throws rather than
                // storing null.
                if (inputGeomAttr != null)
                    InputGeometry[inputGeomAttr.ApiName] = p.GetGetMethod(true)?.Invoke(from, null)
                                                           ?? throw new Exception("code logic error");
            }

            foreach (var p in from.GetType().GetProperties())
            {
                if (p.GetCustomAttribute<GeApiDeprecatedAttribute>() != null) // skip deprecated properties
                    continue;

                var measurementSettingAttr = p.GetCustomAttribute<GeApiMeasurementSettingAttribute>();

                if (measurementSettingAttr != null)
                {
                    // Enums are stored by numeric value, so a member with value 2 is stored as 2.
                    // Unboxing to int requires the enum's underlying type to be int.
                    if (p.PropertyType.IsEnum)
                    {
                        MeasurementSettings[measurementSettingAttr.ApiName] = (int)(p.GetGetMethod(true)?.Invoke(from, null)
                                                                                    ?? throw new Exception("code logic error"));
                    }
                    else
                    {
                        MeasurementSettings[measurementSettingAttr.ApiName] = p.GetGetMethod(true)?.Invoke(from, null)
                                                                              ?? throw new Exception("code logic error");
                    }
                }
            }
        }

        /// <summary>
        /// Boxed double, int and bool values are returned as they are. Vector3D and AzElRange both
        /// come back as a new Vector3D. A sequence of double[] becomes a new list whose arrays are
        /// shared with the source. Any other type throws InvalidCastException, which makes
        /// ToITarget fail.
        /// </summary>
        private static object CopyVal(object val)
        {
            if (val is double dbl) return dbl;
            if (val is int i) return i;
            if (val is bool b) return b;
            if (val is Vector3D v) return new Vector3D(v);
            if (val is AzElRange aer) return new Vector3D(aer);
            if (val is IEnumerable<double[]> edba) return edba.ToList();

            throw ExceptionHelper.Log(new InvalidCastException(), logLevel: LogLevel.Error);
        }
    }
}
