// Stand-in for the native libfel feature-extraction library (C++, with its win32_support layer),
// which the LibFel C++/CLI assembly linked and which cannot be had. It is plain C# compiled into
// AlbeNex.LR.LibFel. It offers the feature descriptors (name, input geometry and settings), makes
// scan-line drive points from a feature's nominal geometry, and fits the scanned points: a plane,
// then a circle (holes, studs, polygons), an outline (slots, rectangles), an edge point, or a
// least-squares sphere. Results are the JSON objects the callers parse ("Success", "Location",
// "Normal", "Radius", ...). It logs through the same callback the native library used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace libfel.win32_support
{
    /// <summary>
    /// Value type of a setting; the numbers are those of the managed FeatureSettingType.
    /// </summary>
    internal enum FeatureSettingType
    {
        Decimal = 0,
        Integer = 1,
        Boolean = 2,
        Enumeration = 3,
        Point3D = 4,
        AzElRange = 5,
        Vector3D = 6,
    }

    /// <summary>
    /// Native setting descriptor; the type is the first field (NativeInterop.GetSettingType reads it there).
    /// </summary>
    internal struct SettingDescriptor
    {
        public FeatureSettingType Type;
        public int Category;
        public int Index;
    }
}

namespace libfel
{
    using win32_support;

    /// <summary>
    /// Log sink registered by the managed wrapper: (module name, severity, message).
    /// </summary>
    internal unsafe delegate void NativeLogCallback(char* logName, int severity, char* message);

    internal static class NativeLog
    {
        public static NativeLogCallback Callback;

        /// <summary>
        /// Severities: 0 off, 1 error, 2 warning, 3 info, 4 debug.
        /// </summary>
        public static unsafe void Write(string module, int severity, string message)
        {
            var cb = Callback;
            if (cb == null)
                return;
            fixed (char* n = module)
            fixed (char* m = message)
                cb(n, severity, m);
        }
    }

    /// <summary>
    /// Setting category: 0 input geometry, 1 measurement setting.
    /// </summary>
    internal sealed class NativeSetting
    {
        public string Name;
        public SettingDescriptor Descriptor;
        public double[] Default;
    }

    internal enum FeatureKind
    {
        Hole,
        Stud,
        Polygon,
        Outline,
        Edge,
        Sphere,
        SurfacePoint,
    }

    internal sealed class NativeFeatureDescriptor
    {
        public string Name;
        public FeatureKind Kind;
        public List<NativeSetting> Settings = new List<NativeSetting>();

        public NativeFeatureDescriptor Input(string name, FeatureSettingType type, params double[] def) => Add(name, 0, type, def);

        public NativeFeatureDescriptor Setting(string name, FeatureSettingType type, params double[] def) => Add(name, 1, type, def);

        private NativeFeatureDescriptor Add(string name, int category, FeatureSettingType type, double[] def)
        {
            var size = type == FeatureSettingType.Point3D || type == FeatureSettingType.Vector3D || type == FeatureSettingType.AzElRange ? 3 : 1;
            var value = new double[size];
            for (int i = 0; i < size; i++)
                value[i] = i < def.Length ? def[i] : (size == 3 ? double.NaN : 0.0);
            Settings.Add(new NativeSetting
            {
                Name = name,
                Descriptor = new SettingDescriptor { Type = type, Category = category, Index = Settings.Count },
                Default = value,
            });
            return this;
        }
    }

    /// <summary>
    /// The feature module: the table of features this library extracts.
    /// </summary>
    internal static class NativeModule
    {
        private static List<NativeFeatureDescriptor> _features;

        public static IReadOnlyList<NativeFeatureDescriptor> Features => _features ??= Build();

        private static NativeFeatureDescriptor F(string name, FeatureKind kind)
        {
            // Measurement settings every feature has.
            return new NativeFeatureDescriptor { Name = name, Kind = kind }
                .Setting("PointSpacing", FeatureSettingType.Decimal, 0.0005)
                .Setting("QualityThreshold", FeatureSettingType.Decimal, 0.0)
                .Setting("IDCMethod", FeatureSettingType.Enumeration, 0)
                .Setting("RescanThreshold", FeatureSettingType.Decimal, 0.0)
                .Setting("SearchEnabled", FeatureSettingType.Boolean, 0)
                .Setting("ClearanceZone", FeatureSettingType.Decimal, 0.003)
                .Setting("EffectiveDataRate", FeatureSettingType.Decimal, 4069.0);
        }

        private static List<NativeFeatureDescriptor> Build()
        {
            const FeatureSettingType P = FeatureSettingType.Point3D, V = FeatureSettingType.Vector3D,
                D = FeatureSettingType.Decimal, I = FeatureSettingType.Integer, B = FeatureSettingType.Boolean;

            NativeFeatureDescriptor Hole(string name) => F(name, FeatureKind.Hole)
                .Input("NominalPoint", P).Input("NominalNormal", V).Input("NominalRadius", D, 0.005)
                .Setting("NumScanLines", I, 4).Setting("ChamferDepth", D, 0.0).Setting("ChamferAngle", D, 0.0);

            NativeFeatureDescriptor Cylinder(string name, FeatureKind kind) => F(name, kind)
                .Input("NominalCylinderCenter", P).Input("NominalCylinderAxis", P).Input("NominalCylinderRadius", D, 0.005)
                .Input("NominalCylinderHeight", D, 0.01).Input("NominalCylinderBottomOffset", D, 0.0)
                .Input("RadiusTolerance", D, 0.005).Input("PlaneTolerance", D, 0.001)
                .Setting("FixAxis", B, 0).Setting("FixRadius", B, 0).Setting("LineSpacing", D, 0.001);

            return new List<NativeFeatureDescriptor>
            {
                Hole("Hole"),
                Hole("RobustHole"),
                Cylinder("ThreadedHole", FeatureKind.Hole),
                Cylinder("Stud", FeatureKind.Stud),
                F("Polygon", FeatureKind.Polygon)
                    .Input("NominalPoint", P).Input("NominalNormal", V).Input("NominalAxis", V).Input("NominalRadius", D, 0.005)
                    .Input("Sides", I, 6).Setting("ScansPerSide", I, 2),
                F("Slot", FeatureKind.Outline)
                    .Input("NominalPoint", P).Input("NominalNormal", V).Input("NominalTangent", V)
                    .Input("Width", D, 0.01).Input("Length", D, 0.02).Input("NominalWidth", D, 0.0).Input("NominalLength", D, 0.0)
                    .Setting("ScanPassesPerArc", I, 1).Setting("ScanPassesPerSide", I, 2),
                F("Rectangle", FeatureKind.Outline)
                    .Input("NominalPoint", P).Input("NominalNormal", V).Input("NominalTangent", V)
                    .Input("NominalWidth", D, 0.01).Input("NominalLength", D, 0.02).Setting("ScanPassesPerSide", I, 2),
                F("RectangularArea", FeatureKind.SurfacePoint)
                    .Input("NominalPoint", P).Input("NominalNormal", V).Input("NominalTangent", V)
                    .Input("NominalWidth", D, 0.01).Input("NominalLength", D, 0.02),
                F("Edge", FeatureKind.Edge)
                    .Input("NominalSurfacePoint", P).Input("NominalSurfaceNormal", V).Input("NominalEdgePoint", P)
                    .Setting("UseNominalOffset", B, 0),
                F("MatteSphere", FeatureKind.Sphere)
                    .Input("NominalPoint", P).Input("NominalRadius", D, 0.0127)
                    .Setting("BoxDimensionRatio", D, 0.75).Setting("NumPointsPerLine", I, 20).Setting("ScanLines", I, 4)
                    .Setting("StarScanPattern", B, 1).Setting("ScanElevation", B, 1),
                F("PVI", FeatureKind.SurfacePoint)
                    .Input("NominalPoint", P).Input("NominalNormal", P).Setting("BoxDimension", D, 0.01)
                    .Setting("NumberOfPoints", I, 10).Setting("NumberOfScanLines", I, 4),
                F("SurfacePoint", FeatureKind.SurfacePoint)
                    .Input("NominalPoint", P).Setting("NumberOfPoints", I, 10).Setting("SettleTime", D, 0.0),
                F("SVI", FeatureKind.SurfacePoint)
                    .Input("NominalPoint", P).Input("NominalNormal", V).Setting("BoxDimension", D, 0.01)
                    .Setting("NumberOfPoints", I, 10).Setting("NumberOfScanLines", I, 4).Setting("DistanceThreshold", D, 0.001),
            };
        }
    }

    /// <summary>
    /// One feature instance: its setting values, the scanned points and the last result.
    /// </summary>
    internal sealed class NativeFeature
    {
        private readonly Dictionary<string, double[]> _values = new Dictionary<string, double[]>();
        private readonly List<double[]> _points = new List<double[]>();
        private string _result = "{\"Success\":false,\"ErrorMessage\":\"Feature not analyzed\"}";

        public NativeFeature(NativeFeatureDescriptor descriptor)
        {
            Descriptor = descriptor;
            foreach (var s in descriptor.Settings)
                _values[s.Name] = (double[])s.Default.Clone();
        }

        public NativeFeatureDescriptor Descriptor { get; }

        public bool HasSetting(string name) => _values.ContainsKey(name);

        public double[] Get(string name) =>
            _values.TryGetValue(name, out var v) ? (double[])v.Clone() : throw new KeyNotFoundException($"{Descriptor.Name} has no setting '{name}'");

        public void Set(string name, double[] value)
        {
            if (!_values.TryGetValue(name, out var v))
                throw new KeyNotFoundException($"{Descriptor.Name} has no setting '{name}'");
            if (value.Length != v.Length)
                throw new ArgumentException($"Setting '{name}' takes {v.Length} value(s)");
            _values[name] = (double[])value.Clone();
        }

        private double S(string name, double fallback = 0.0) => _values.TryGetValue(name, out var v) ? v[0] : fallback;

        private Vec P(string name) => _values.TryGetValue(name, out var v) ? new Vec(v[0], v[1], v[2]) : Vec.NaN;

        /// <summary>
        /// Adds scanned points [az, el, range, quality, index]; points under the quality threshold are
        /// dropped. Returns true (no further scan needed); next holds the extra drive points (none).
        /// </summary>
        public bool SetRawData(IEnumerable<double[]> aerqi, out List<double[]> next)
        {
            var threshold = S("QualityThreshold");
            foreach (var p in aerqi)
            {
                if (p.Length >= 4 && !(p[3] >= threshold))
                    continue;
                if (double.IsNaN(p[0]) || double.IsNaN(p[1]) || double.IsNaN(p[2]))
                    continue;
                _points.Add(p);
            }

            next = new List<double[]>();
            return true;
        }

        /// <summary>
        /// Drive points [az, el, range, spacing]: the start of each scan line is reached by a travel
        /// move (spacing 0), its end is scanned at the point spacing.
        /// </summary>
        public List<double[]> DrivePoints()
        {
            var spacing = S("PointSpacing", 0.0005);
            var lines = new List<(Vec a, Vec b)>();
            switch (Descriptor.Kind)
            {
                case FeatureKind.Sphere:
                {
                    var c = P("NominalPoint");
                    var r = S("NominalRadius", 0.0127);
                    // Lines across the face the scanner sees: perpendicular to the line of sight.
                    var toScanner = (-c).Unit();
                    var (u, v) = Frame(toScanner, Vec.NaN);
                    var half = r * S("BoxDimensionRatio", 0.75);
                    var surface = c + toScanner * r;
                    int n = Math.Max(1, (int)S("ScanLines", 4));
                    for (int k = 0; k < n; k++)
                    {
                        var ang = Math.PI * k / n;
                        var dir = u * Math.Cos(ang) + v * Math.Sin(ang);
                        lines.Add((surface - dir * half, surface + dir * half));
                    }

                    var pts = Math.Max(2, (int)S("NumPointsPerLine", 20));
                    spacing = 2 * half / (pts - 1);
                    break;
                }
                case FeatureKind.SurfacePoint:
                {
                    var c = P("NominalPoint");
                    if (!HasSetting("BoxDimension"))
                        return new List<double[]> { Aer(c, 0.0) };

                    // Parallel lines filling a square box around the point, across the surface
                    // (or across the line of sight when no normal is given).
                    var half = S("BoxDimension") / 2;
                    var (u, v) = Frame(Orientation(P("NominalNormal"), c), Vec.NaN);
                    int n = Math.Max(1, (int)S("NumberOfScanLines", 4));
                    for (int k = 0; k < n; k++)
                    {
                        var off = v * (n == 1 ? 0.0 : -half + 2 * half * k / (n - 1));
                        lines.Add((c + off - u * half, c + off + u * half));
                    }

                    var perLine = Math.Max(2, (int)S("NumberOfPoints", 10) / n);
                    spacing = 2 * half / (perLine - 1);
                    break;
                }
                case FeatureKind.Edge:
                {
                    var s = P("NominalSurfacePoint");
                    var e = P("NominalEdgePoint");
                    var clearance = S("ClearanceZone", 0.003);
                    var dir = (e - s).Unit();
                    lines.Add((s, e + dir * clearance));
                    break;
                }
                default:
                {
                    var (c, n, t, half, count) = PlanarNominal();
                    var (u, v) = Frame(n, t);
                    for (int k = 0; k < count; k++)
                    {
                        var ang = Math.PI * k / count;
                        var dir = u * Math.Cos(ang) + v * Math.Sin(ang);
                        lines.Add((c - dir * half, c + dir * half));
                    }
                    break;
                }
            }

            var result = new List<double[]>();
            foreach (var (a, b) in lines)
            {
                result.Add(Aer(a, 0.0));
                result.Add(Aer(b, spacing));
            }

            return result;
        }

        private (Vec c, Vec n, Vec t, double half, int lines) PlanarNominal()
        {
            var clearance = S("ClearanceZone", 0.003);
            switch (Descriptor.Kind)
            {
                case FeatureKind.Hole when HasSetting("NominalCylinderCenter"):
                case FeatureKind.Stud:
                    // The lines reach past the largest radius the tolerance allows.
                    return (P("NominalCylinderCenter"), P("NominalCylinderAxis"), Vec.NaN,
                        S("NominalCylinderRadius", 0.005) + S("RadiusTolerance") + clearance, 4);
                case FeatureKind.Hole:
                    return (P("NominalPoint"), P("NominalNormal"), Vec.NaN, S("NominalRadius", 0.005) + clearance,
                        Math.Max(1, (int)S("NumScanLines", 4)));
                case FeatureKind.Polygon:
                    return (P("NominalPoint"), P("NominalNormal"), P("NominalAxis"), S("NominalRadius", 0.005) + clearance,
                        Math.Max(2, (int)S("Sides", 6) * Math.Max(1, (int)S("ScansPerSide", 2)) / 2));
                default:
                    var (w, l) = OutlineSize();
                    return (P("NominalPoint"), P("NominalNormal"), P("NominalTangent"), Math.Max(w, l) / 2 + clearance,
                        2 * Math.Max(1, (int)S("ScanPassesPerSide", 2)));
            }
        }

        private (double width, double length) OutlineSize()
        {
            var w = S("Width", 0.0);
            var l = S("Length", 0.0);
            if (!(w > 0)) w = S("NominalWidth", 0.01);
            if (!(l > 0)) l = S("NominalLength", 0.02);
            return (w, l);
        }

        /// <summary>
        /// Fits the scanned points; the result is read with <see cref="Result"/>.
        /// </summary>
        public void Analyze()
        {
            var pts = _points.Select(p => Xyz(p[0], p[1], p[2])).ToList();
            try
            {
                _result = Descriptor.Kind switch
                {
                    FeatureKind.Sphere => AnalyzeSphere(pts),
                    FeatureKind.SurfacePoint => AnalyzeSurface(pts),
                    FeatureKind.Edge => AnalyzeEdge(pts),
                    FeatureKind.Outline => AnalyzeOutline(pts),
                    _ => AnalyzeCircle(pts),
                };
                NativeLog.Write(Descriptor.Name, 3, $"Analyzed {Descriptor.Name} from {pts.Count} points: {_result}");
            }
            catch (FitException e)
            {
                _result = Failure(e.Message);
                NativeLog.Write(Descriptor.Name, 2, $"{Descriptor.Name} analysis failed: {e.Message}");
            }
        }

        public string Result => _result;

        private string AnalyzeSphere(List<Vec> pts)
        {
            var (center, radius, rms) = Fit.Sphere(pts);
            return new Json().Bool("Success", true).Vec("Location", center).Num("Radius", radius)
                .Num("Quality", rms).Int("FinalFitcount", pts.Count).ToString();
        }

        private string AnalyzeSurface(List<Vec> pts)
        {
            if (pts.Count == 0)
                throw new FitException("No points to measure");
            var nominal = P("NominalPoint");
            var json = new Json().Bool("Success", true);
            if (pts.Count < 3)
            {
                var mean = Vec.Mean(pts);
                return json.Vec("Location", mean).Num("Quality", 0.0).ToString();
            }

            var plane = Fit.Plane(pts, Orientation(P("NominalNormal"), Vec.Mean(pts)));
            var location = nominal.IsFinite ? plane.Project(nominal) : plane.Point;
            return json.Vec("Location", location).Vec("Normal", plane.Normal).Num("Quality", plane.Rms).ToString();
        }

        private string AnalyzeEdge(List<Vec> pts)
        {
            var plane = Fit.Plane(pts, Orientation(P("NominalSurfaceNormal"), Vec.Mean(pts)));
            var s = plane.Project(P("NominalSurfacePoint"));
            var dir = plane.InPlane(P("NominalEdgePoint") - P("NominalSurfacePoint")).Unit();
            // The edge is where the surface points end in the direction of the nominal edge.
            var edge = plane.Inliers.OrderByDescending(p => (p - s).Dot(dir)).First();
            return new Json().Bool("Success", true).Vec("Location", plane.Project(edge)).Vec("Normal", plane.Normal)
                .Num("Quality", plane.Rms).ToString();
        }

        private string AnalyzeCircle(List<Vec> pts)
        {
            bool cylinder = HasSetting("NominalCylinderCenter");
            var nomC = cylinder ? P("NominalCylinderCenter") : P("NominalPoint");
            var nomN = cylinder ? P("NominalCylinderAxis") : P("NominalNormal");
            var nomR = cylinder ? S("NominalCylinderRadius", 0.005) : S("NominalRadius", 0.005);
            bool stud = Descriptor.Kind == FeatureKind.Stud;

            // A stud's top face lies within its radius, a hole's surface outside it.
            var facePts = stud ? pts.Where(p => (p - nomC).Norm() <= 1.5 * nomR).ToList() : pts;
            var plane = Fit.Plane(facePts, Orientation(nomN, Vec.Mean(facePts)));
            var (u, v) = Frame(plane.Normal, Descriptor.Kind == FeatureKind.Polygon ? P("NominalAxis") : Vec.NaN);
            var origin = plane.Project(nomC.IsFinite ? nomC : plane.Point);

            var face = plane.Inliers;
            if (cylinder)
            {
                // Face points lie within the plane tolerance; edge points within the radius
                // tolerance of the nominal radius.
                var planeTol = S("PlaneTolerance", 0.001);
                face = face.Where(p => Math.Abs((p - plane.Point).Dot(plane.Normal)) <= planeTol).ToList();
            }

            var boundary = Boundary(face.Select(p => p - origin).Select(d => (d.Dot(u), d.Dot(v))).ToList(), outer: stud);
            if (cylinder)
            {
                var radiusTol = S("RadiusTolerance", 0.005);
                boundary = boundary.Where(b => Math.Abs(Math.Sqrt(b.u * b.u + b.v * b.v) - nomR) <= radiusTol).ToList();
            }

            var (cu, cv, r, rms) = Fit.Circle(boundary);
            var center = origin + u * cu + v * cv;
            return new Json().Bool("Success", true).Vec("Location", center).Vec("Normal", plane.Normal)
                .Vec("Axis", plane.Normal).Num("Radius", r).Num("Quality", rms).Int("FinalFitcount", boundary.Count).ToString();
        }

        private string AnalyzeOutline(List<Vec> pts)
        {
            var nomC = P("NominalPoint");
            var plane = Fit.Plane(pts, Orientation(P("NominalNormal"), Vec.Mean(pts)));
            var (u, v) = Frame(plane.Normal, P("NominalTangent"));
            var origin = plane.Project(nomC.IsFinite ? nomC : plane.Point);
            var boundary = Boundary(plane.Inliers.Select(p => p - origin).Select(d => (d.Dot(u), d.Dot(v))).ToList(), outer: false);
            if (boundary.Count < 4)
                throw new FitException("Too few edge points to measure the outline");

            double minU = boundary.Min(b => b.u), maxU = boundary.Max(b => b.u);
            double minV = boundary.Min(b => b.v), maxV = boundary.Max(b => b.v);
            var center = origin + u * ((minU + maxU) / 2) + v * ((minV + maxV) / 2);
            return new Json().Bool("Success", true).Vec("Location", center).Vec("Normal", plane.Normal)
                .Vec("Tangent", u).Vec("Axis", u).Num("Length", maxU - minU).Num("Width", maxV - minV)
                .Num("Quality", plane.Rms).ToString();
        }

        /// <summary>
        /// The innermost (or, for an outer boundary, outermost) point in each of 36 sectors around
        /// the in-plane origin.
        /// </summary>
        private static List<(double u, double v)> Boundary(List<(double u, double v)> pts, bool outer)
        {
            const int sectors = 36;
            var best = new (double u, double v, double r)?[sectors];
            foreach (var (pu, pv) in pts)
            {
                var r = Math.Sqrt(pu * pu + pv * pv);
                var k = (int)Math.Floor((Math.Atan2(pv, pu) + Math.PI) / (2 * Math.PI) * sectors) % sectors;
                if (best[k] == null || (outer ? r > best[k].Value.r : r < best[k].Value.r))
                    best[k] = (pu, pv, r);
            }

            return best.Where(b => b != null).Select(b => (b.Value.u, b.Value.v)).ToList();
        }

        /// <summary>
        /// The direction normals are turned toward: the nominal normal, else toward the scanner.
        /// </summary>
        private static Vec Orientation(Vec nominalNormal, Vec at) => nominalNormal.IsFinite && nominalNormal.Norm() > 0 ? nominalNormal : -at;

        private static (Vec u, Vec v) Frame(Vec normal, Vec tangent)
        {
            var n = normal.IsFinite && normal.Norm() > 0 ? normal.Unit() : new Vec(0, 0, 1);
            var t = tangent.IsFinite ? tangent - n * tangent.Dot(n) : Vec.NaN;
            if (!t.IsFinite || t.Norm() < 1e-9)
                t = Math.Abs(n.X) < 0.9 ? new Vec(1, 0, 0) - n * n.X : new Vec(0, 1, 0) - n * n.Y;
            var u = t.Unit();
            return (u, n.Cross(u));
        }

        private static string Failure(string message) => new Json().Bool("Success", false).Str("ErrorMessage", message).ToString();

        /// <summary>
        /// Az from +Z turning toward -X, El from the XZ plane toward +Y.
        /// </summary>
        internal static Vec Xyz(double az, double el, double range)
        {
            var xz = range * Math.Cos(el);
            return new Vec(-xz * Math.Sin(az), range * Math.Sin(el), xz * Math.Cos(az));
        }

        private static double[] Aer(Vec p, double spacing)
        {
            var az = -Math.Atan2(p.X, p.Z);
            var el = Math.Atan2(p.Y, Math.Sqrt(p.X * p.X + p.Z * p.Z));
            return new[] { az, el, p.Norm(), spacing };
        }
    }

    internal sealed class FitException : Exception
    {
        public FitException(string message) : base(message) { }
    }

    internal readonly struct Vec
    {
        public readonly double X, Y, Z;
        public Vec(double x, double y, double z) { X = x; Y = y; Z = z; }
        public static readonly Vec NaN = new Vec(double.NaN, double.NaN, double.NaN);
        public bool IsFinite => !double.IsNaN(X) && !double.IsInfinity(X) && !double.IsNaN(Y) && !double.IsInfinity(Y) && !double.IsNaN(Z) && !double.IsInfinity(Z);
        public static Vec operator +(Vec a, Vec b) => new Vec(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vec operator -(Vec a, Vec b) => new Vec(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vec operator -(Vec a) => new Vec(-a.X, -a.Y, -a.Z);
        public static Vec operator *(Vec a, double s) => new Vec(a.X * s, a.Y * s, a.Z * s);
        public double Dot(Vec b) => X * b.X + Y * b.Y + Z * b.Z;
        public Vec Cross(Vec b) => new Vec(Y * b.Z - Z * b.Y, Z * b.X - X * b.Z, X * b.Y - Y * b.X);
        public double Norm() => Math.Sqrt(Dot(this));
        public Vec Unit() => this * (1.0 / Norm());
        public static Vec Mean(IList<Vec> pts) => pts.Count == 0 ? NaN : new Vec(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
    }

    internal sealed class PlaneFit
    {
        public Vec Point;
        public Vec Normal;
        public double Rms;
        public List<Vec> Inliers;
        public Vec Project(Vec p) => p - Normal * (p - Point).Dot(Normal);
        public Vec InPlane(Vec d) => d - Normal * d.Dot(Normal);
    }

    internal static class Fit
    {
        /// <summary>
        /// Least-squares plane (normal = direction of least scatter), refitted three times without
        /// the points farther than three standard deviations; the normal is turned toward towards.
        /// </summary>
        public static PlaneFit Plane(List<Vec> pts, Vec towards)
        {
            var inliers = pts;
            PlaneFit fit = null;
            for (int pass = 0; pass < 4; pass++)
            {
                if (inliers.Count < 3)
                    throw new FitException($"Too few points for a plane ({inliers.Count})");
                var c = Vec.Mean(inliers);
                var cov = new double[3, 3];
                foreach (var p in inliers)
                {
                    var d = new[] { p.X - c.X, p.Y - c.Y, p.Z - c.Z };
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            cov[i, j] += d[i] * d[j];
                }

                var n = SmallestEigenvector(cov);
                if (towards.IsFinite && n.Dot(towards) < 0)
                    n = -n;
                var dist = inliers.Select(p => (p - c).Dot(n)).ToList();
                var rms = Math.Sqrt(dist.Average(x => x * x));
                fit = new PlaneFit { Point = c, Normal = n, Rms = rms, Inliers = inliers };
                var keep = pts.Where(p => Math.Abs((p - c).Dot(n)) <= Math.Max(3 * rms, 1e-6)).ToList();
                if (keep.Count == inliers.Count)
                    break;
                inliers = keep;
            }

            return fit;
        }

        /// <summary>
        /// Algebraic (Kåsa) circle fit in the plane: centre, radius and RMS radial residual.
        /// </summary>
        public static (double u, double v, double r, double rms) Circle(List<(double u, double v)> pts)
        {
            if (pts.Count < 3)
                throw new FitException($"Too few edge points for a circle ({pts.Count})");
            // u² + v² + D u + E v + F = 0
            var a = new double[3, 3];
            var b = new double[3];
            foreach (var (u, v) in pts)
            {
                var row = new[] { u, v, 1.0 };
                var rhs = -(u * u + v * v);
                for (int i = 0; i < 3; i++)
                {
                    b[i] += row[i] * rhs;
                    for (int j = 0; j < 3; j++)
                        a[i, j] += row[i] * row[j];
                }
            }

            var x = Solve(a, b);
            double cu = -x[0] / 2, cv = -x[1] / 2;
            var r = Math.Sqrt(cu * cu + cv * cv - x[2]);
            var rms = Math.Sqrt(pts.Average(p => Math.Pow(Math.Sqrt((p.u - cu) * (p.u - cu) + (p.v - cv) * (p.v - cv)) - r, 2)));
            return (cu, cv, r, rms);
        }

        /// <summary>
        /// Algebraic sphere fit refined by Gauss-Newton on the radial residuals.
        /// </summary>
        public static (Vec center, double radius, double rms) Sphere(List<Vec> pts)
        {
            if (pts.Count < 4)
                throw new FitException($"Too few points for a sphere ({pts.Count})");
            // x² + y² + z² + D x + E y + F z + G = 0
            var a = new double[4, 4];
            var b = new double[4];
            foreach (var p in pts)
            {
                var row = new[] { p.X, p.Y, p.Z, 1.0 };
                var rhs = -p.Dot(p);
                for (int i = 0; i < 4; i++)
                {
                    b[i] += row[i] * rhs;
                    for (int j = 0; j < 4; j++)
                        a[i, j] += row[i] * row[j];
                }
            }

            var x = Solve(a, b);
            var c = new Vec(-x[0] / 2, -x[1] / 2, -x[2] / 2);
            var r = Math.Sqrt(c.Dot(c) - x[3]);

            for (int it = 0; it < 10; it++)
            {
                var jtj = new double[4, 4];
                var jtr = new double[4];
                foreach (var p in pts)
                {
                    var d = p - c;
                    var dn = d.Norm();
                    var res = dn - r;
                    var row = new[] { -d.X / dn, -d.Y / dn, -d.Z / dn, -1.0 };
                    for (int i = 0; i < 4; i++)
                    {
                        jtr[i] += row[i] * res;
                        for (int j = 0; j < 4; j++)
                            jtj[i, j] += row[i] * row[j];
                    }
                }

                var step = Solve(jtj, jtr);
                c = c - new Vec(step[0], step[1], step[2]);
                r -= step[3];
                if (Math.Abs(step[0]) + Math.Abs(step[1]) + Math.Abs(step[2]) + Math.Abs(step[3]) < 1e-12)
                    break;
            }

            var rms = Math.Sqrt(pts.Average(p => Math.Pow((p - c).Norm() - r, 2)));
            return (c, r, rms);
        }

        /// <summary>
        /// Gaussian elimination with partial pivoting.
        /// </summary>
        private static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            var m = (double[,])a.Clone();
            var x = (double[])b.Clone();
            for (int col = 0; col < n; col++)
            {
                int piv = col;
                for (int r = col + 1; r < n; r++)
                    if (Math.Abs(m[r, col]) > Math.Abs(m[piv, col]))
                        piv = r;
                if (Math.Abs(m[piv, col]) < 1e-300)
                    throw new FitException("Points do not determine the shape (singular fit)");
                for (int k = 0; k < n; k++)
                    (m[col, k], m[piv, k]) = (m[piv, k], m[col, k]);
                (x[col], x[piv]) = (x[piv], x[col]);
                for (int r = col + 1; r < n; r++)
                {
                    var f = m[r, col] / m[col, col];
                    for (int k = col; k < n; k++)
                        m[r, k] -= f * m[col, k];
                    x[r] -= f * x[col];
                }
            }

            for (int r = n - 1; r >= 0; r--)
            {
                for (int k = r + 1; k < n; k++)
                    x[r] -= m[r, k] * x[k];
                x[r] /= m[r, r];
            }

            return x;
        }

        /// <summary>
        /// Eigenvector of the smallest eigenvalue of a symmetric 3×3 matrix (Jacobi rotations).
        /// </summary>
        private static Vec SmallestEigenvector(double[,] s)
        {
            var a = (double[,])s.Clone();
            var v = new double[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                if (off < 1e-30)
                    break;
                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (Math.Abs(a[p, q]) < 1e-300)
                            continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = Math.Sign(theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        if (theta == 0) t = 1;
                        double c = 1 / Math.Sqrt(t * t + 1), sn = t * c;
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - sn * akq;
                            a[k, q] = sn * akp + c * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - sn * aqk;
                            a[q, k] = sn * apk + c * aqk;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - sn * vkq;
                            v[k, q] = sn * vkp + c * vkq;
                        }
                    }
                }
            }

            int min = 0;
            for (int i = 1; i < 3; i++)
                if (a[i, i] < a[min, min])
                    min = i;
            return new Vec(v[0, min], v[1, min], v[2, min]).Unit();
        }
    }

    /// <summary>
    /// Minimal JSON object writer (invariant culture, NaN written as null).
    /// </summary>
    internal sealed class Json
    {
        private readonly StringBuilder _sb = new StringBuilder("{");

        private Json Key(string k)
        {
            if (_sb.Length > 1) _sb.Append(',');
            _sb.Append('"').Append(k).Append("\":");
            return this;
        }

        private static string N(double d) => double.IsNaN(d) || double.IsInfinity(d) ? "null" : d.ToString("R", CultureInfo.InvariantCulture);

        public Json Bool(string k, bool v) { Key(k)._sb.Append(v ? "true" : "false"); return this; }
        public Json Num(string k, double v) { Key(k)._sb.Append(N(v)); return this; }
        public Json Int(string k, int v) { Key(k)._sb.Append(v.ToString(CultureInfo.InvariantCulture)); return this; }
        public Json Str(string k, string v) { Key(k)._sb.Append('"').Append((v ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"'); return this; }
        public Json Vec(string k, Vec v) { Key(k)._sb.Append('[').Append(N(v.X)).Append(',').Append(N(v.Y)).Append(',').Append(N(v.Z)).Append(']'); return this; }
        public override string ToString() => _sb.ToString() + "}";
    }
}
