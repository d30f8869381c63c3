using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using libfel;
#if NETFRAMEWORK
using AzElRangeQualityIndex = AlbeNex.LR.API.AzElRangeQualityIndex;
using AzElRangeSpacing = AlbeNex.LR.API.AzElRangeSpacing;
#else
using AzElRangeQualityIndex = AlbeNex.LR.Geom11.AzElRangeQualityIndex;
using AzElRangeSpacing = AlbeNex.LR.Geom11.AzElRangeSpacing;
#endif

namespace AlbeNex.LR.LibFel
{
    public enum FeatureSettingCategory
    {
        /// <summary>Nominal geometry of the feature.</summary>
        Input = 0,
        InputGeometry = Input,
        /// <summary>How the feature is scanned and fitted.</summary>
        Setting = 1,
        TargetConstruction = Setting,
        Measurement = Setting,
    }

    public enum FeatureSettingType
    {
        Decimal = libfel.win32_support.FeatureSettingType.Decimal,
        Integer = libfel.win32_support.FeatureSettingType.Integer,
        Boolean = libfel.win32_support.FeatureSettingType.Boolean,
        Enumeration = libfel.win32_support.FeatureSettingType.Enumeration,
        Point3D = libfel.win32_support.FeatureSettingType.Point3D,
        AzElRange = libfel.win32_support.FeatureSettingType.AzElRange,
        Vector3D = libfel.win32_support.FeatureSettingType.Vector3D,
    }

    public sealed class SettingDescriptor
    {
        private readonly NativeSetting _native;

        internal SettingDescriptor(NativeSetting native)
        {
            _native = native;
        }

        public string Name => _native.Name;

        public FeatureSettingCategory Category => (FeatureSettingCategory)_native.Descriptor.Category;

        public unsafe FeatureSettingType Type
        {
            get
            {
                var d = _native.Descriptor;
                return (FeatureSettingType)global::LibFel.NativeInterop.GetSettingType(&d);
            }
        }
    }

    public sealed class FeatureDescriptor
    {
        private readonly NativeFeatureDescriptor _native;

        internal FeatureDescriptor(NativeFeatureDescriptor native)
        {
            _native = native;
            SettingDescriptors = native.Settings.Select(s => new SettingDescriptor(s)).ToList();
        }

        public string Name => _native.Name;

        public IReadOnlyList<SettingDescriptor> SettingDescriptors { get; }

        public Feature Instantiate() => new Feature(this, new NativeFeature(_native));
    }

    /// <summary>
    /// The loaded feature module and its descriptors.
    /// </summary>
    public sealed class FeatureModule
    {
        private static FeatureModule _module;
        private static readonly object Gate = new object();

        private FeatureModule()
        {
            FeatureDescriptors = libfel.NativeModule.Features.Select(f => new FeatureDescriptor(f)).ToList();
        }

        public IReadOnlyList<FeatureDescriptor> FeatureDescriptors { get; }

        public static FeatureModule LibFelModule()
        {
            lock (Gate)
            {
                if (_module == null)
                {
                    NativeLogBridge.Attach();
                    _module = new FeatureModule();
                }

                return _module;
            }
        }
    }

    internal static class NativeLogBridge
    {
        private static unsafe readonly NativeLogCallback Callback = global::LibFel.NativeInterop.RaiseLogMessage;

        public static void Attach() => NativeLog.Callback = Callback;
    }

    /// <summary>
    /// One feature: set its nominal geometry and settings, get the drive points to scan it, hand
    /// it the scanned points, analyze, and read the result as JSON.
    /// </summary>
    public sealed class Feature : IDisposable
    {
        private NativeFeature _native;

        internal Feature(FeatureDescriptor descriptor, NativeFeature native)
        {
            Descriptor = descriptor;
            _native = native;
        }

        public FeatureDescriptor Descriptor { get; }

        private NativeFeature Native => _native ?? throw new ObjectDisposedException(nameof(Feature));

        public bool HasSetting(string name) => Native.HasSetting(name);

        public T GetSetting<T>(string name) => (T)FromValues(typeof(T), Native.Get(name));

        public void SetSetting<T>(string name, T value) => Native.Set(name, ToValues(value));

        /// <summary>
        /// Hands over scanned points. Returns true when the feature needs no more scanning;
        /// nextDrivePoints holds the points to scan otherwise.
        /// </summary>
        public bool SetRawData(IEnumerable<AzElRangeQualityIndex> points, out IEnumerable<AzElRangeSpacing> nextDrivePoints)
        {
            var done = Native.SetRawData(points.Select(p => new[] { p.Az, p.El, p.Range, p.Quality, (double)p.Index }), out var next);
            nextDrivePoints = next.Select(ToSpacing).ToList();
            return done;
        }

        public void AnalyzeFeature() => Native.Analyze();

        public string GetResult() => Native.Result;

        /// <summary>
        /// The points to drive through to scan the feature from its nominal geometry.
        /// </summary>
        public IReadOnlyList<AzElRangeSpacing> GetDrivePoints(bool useSettings) => Native.DrivePoints().Select(ToSpacing).ToList();

        public void Dispose() => _native = null;

        private static AzElRangeSpacing ToSpacing(double[] p) => new AzElRangeSpacing(p[0], p[1], p[2], p[3]);

        private static double[] ToValues(object value)
        {
            switch (value)
            {
                case double d: return new[] { d };
                case float f: return new double[] { f };
                case int i: return new double[] { i };
                case bool b: return new[] { b ? 1.0 : 0.0 };
                case Enum e: return new double[] { Convert.ToInt32(e) };
                case null: throw new ArgumentNullException(nameof(value));
            }

            // Points, vectors and spherical coordinates: read their three components.
            var t = value.GetType();
            foreach (var names in new[] { new[] { "X", "Y", "Z" }, new[] { "I", "J", "K" }, new[] { "Az", "El", "Range" } })
            {
                var props = names.Select(n => t.GetProperty(n, BindingFlags.Public | BindingFlags.Instance)).ToArray();
                if (props.All(p => p != null && p.PropertyType == typeof(double)))
                    return props.Select(p => (double)p.GetValue(value)).ToArray();
            }

            throw new ArgumentException($"Setting values of type {t.Name} are not supported");
        }

        private static object FromValues(Type t, double[] v)
        {
            if (t == typeof(double)) return v[0];
            if (t == typeof(int)) return (int)v[0];
            if (t == typeof(bool)) return v[0] != 0.0;
            if (t.IsEnum) return Enum.ToObject(t, (int)v[0]);
            if (v.Length == 3)
            {
                var ctor = t.GetConstructor(new[] { typeof(double), typeof(double), typeof(double) });
                if (ctor != null)
                    return ctor.Invoke(new object[] { v[0], v[1], v[2] });
            }

            throw new InvalidCastException($"Setting values cannot be read as {t.Name}");
        }
    }
}
