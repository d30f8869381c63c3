using System.Linq;
using AlbeNex.LR.UI11.Geom;
using AlbeNex.LR.Geom11;
using ProtoAzElRange = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRange;
using ProtoAzElRangeQuality = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeQuality;
using ProtoAzElRangeSpacing = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.AzElRangeSpacing;
using ProtoTransform = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Transform;
using FlipTestTarget = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.FlipTestTarget;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure;

using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;

/// <summary>
/// Copies between the geometry types the AutoMeasure view models compute with and the protobuf
/// messages a plan file stores.
/// </summary>
internal static class ProtoGeomExtensions
{
    public static ProtoAzElRange ToProtoAer(this Geom11.AzElRange aer) => new(aer);

    public static ProtoAzElRangeQuality ToProtoAerq(this Geom11.AzElRangeQuality aerq) =>
        new(aerq.Az, aerq.El, aerq.Range, aerq.Quality);

    public static ProtoAzElRangeSpacing ToProtoAerSpacing(this Geom11.AzElRangeSpacing aers) => new()
    {
        Az = aers.Az,
        El = aers.El,
        Range = aers.Range,
        PointSpacing = aers.PointSpacing,
    };

    /// <summary>The stored transform as a geometry transform; an invalid one gives Transform3D.Invalid.</summary>
    public static Transform3D ToGeomTransform3D(this ProtoTransform t)
    {
        if (!t.IsValid)
            return Transform3D.Invalid;
        if (t.IsIdentity)
            return Transform3D.Identity;
        return new Transform3D(new double[,]
        {
            { t.R11, t.R12, t.R13, t.Tx },
            { t.R21, t.R22, t.R23, t.Ty },
            { t.R31, t.R32, t.R33, t.Tz },
            { 0, 0, 0, 1 },
        });
    }

    /// <summary>Copies a geometry transform into the stored one, in place.</summary>
    public static void SetFromGeomTransform3D(this ProtoTransform t, Transform3D value)
    {
        t.IsValid = value.IsValid();
        t.IsIdentity = value.IsIdentity();
        double[,] m = value.Matrix;
        t.R11 = m[0, 0]; t.R12 = m[0, 1]; t.R13 = m[0, 2]; t.Tx = m[0, 3];
        t.R21 = m[1, 0]; t.R22 = m[1, 1]; t.R23 = m[1, 2]; t.Ty = m[1, 3];
        t.R31 = m[2, 0]; t.R32 = m[2, 1]; t.R33 = m[2, 2]; t.Tz = m[2, 3];
    }

    /// <summary>
    /// The front-sight measured location of the last successful result in list order (a flip
    /// test starts in front sight), or null when there is none or it has no measured location
    /// (as ToolingBallTarget.LastSuccessfulMeasuredLocation).
    /// </summary>
    public static Geom11.AzElRangeQuality? LastSuccessfulMeasuredLocation(this FlipTestTarget target)
    {
        ProtoAzElRangeQuality? measured = target.Results?.LastOrDefault(r => r.Success)?.MeasuredLocationFs;
        return measured is null ? null : (Geom11.AzElRangeQuality)measured;
    }
}

/// <summary>
/// JSON form of the plan's display preferences, as the plan's other JSON sections are written.
/// </summary>
internal static class DisplayPreferencesJson
{
    public static Newtonsoft.Json.Linq.JObject ToJson(this DisplayPreferences p) =>
        new() { { "XAxisIsTime", p.XAxisIsTime } };

    /// <summary>Missing keys fall back to the defaults.</summary>
    public static DisplayPreferences Parse(Newtonsoft.Json.Linq.JToken? j) =>
        new() { XAxisIsTime = j?["XAxisIsTime"]?.ToObject<bool>() ?? false };
}

/// <summary>
/// CSV cells of the AutoMeasure log files.
/// </summary>
internal static class AutoMeasureCsvExtensions
{
    /// <summary>The values joined by the delimiter, each formatted with the format and provider.</summary>
    public static string ToCsv(this IAsArray<double> value, string format, string delimiter, IFormatProvider? provider) =>
        string.Join(delimiter, value.Values.Select(v => v.ToString(format, provider ?? System.Globalization.CultureInfo.InvariantCulture)));

    /// <summary>The environment readings in field order: head, air, pressure, humidity, fiber, IOA bottom, LRM module, LRM TEC base.</summary>
    public static string ToCsv(this Proto.Environment env)
    {
        if (env is null)
            return string.Join(",", Enumerable.Repeat(string.Empty, 8));
        double[] values = [env.HeadTemp, env.AirTemp, env.AirPressure, env.Humidity, env.FiberTemp, env.IoaBottomTemp, env.LrmModuleTemp, env.LrmTecBaseTemp];
        return string.Join(",", values.Select(v => v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
    }
}
