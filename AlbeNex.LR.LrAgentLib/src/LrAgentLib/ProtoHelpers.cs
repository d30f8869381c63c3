using System.Numerics;
using Grpc.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Grpc;
using Geom = AlbeNex.LR.Geom11;
using StreamingApi = AlbeNex.LR.Api.Grpc;
using Google.Protobuf.Collections;
using AlbeNex.LR.Api.Grpc;

namespace AlbeNex.LR.LrAgentLib
{
internal static class ProtoHelpers
{
    public static Geom.AzElRange ToGeomAer(this StreamingApi.AzElRange aer)
    {
        // A missing message field arrives as null, so fail here with the argument name.
        if (aer is null) throw new ArgumentNullException(nameof(aer));
        return new Geom.AzElRange(aer.Azimuth, aer.Elevation, aer.Range);
    }

    /// <summary>Set from a Geometry AER types</summary>
    public static void FromGeomAer(this StreamingApi.AzElRange to, Geom.AzElRange from)
    {
        to.Azimuth = from.Az;
        to.Elevation = from.El;
        to.Range = from.Range;
    }

    /// <summary>for converting a Geometry AER to a StreamingApi AER</summary>
    public static StreamingApi.AzElRange FromGeomAer(this Geom.AzElRange from)
    {
        var ret = new StreamingApi.AzElRange();
        ret.FromGeomAer(from);
        return ret;
    }

    /// <summary>for converting a Geometry AER to a StreamingApi AER with quality</summary>
    public static StreamingApi.AzElRange FromGeomAer(this Geom.AzElRangeQuality from)
    {
        var ret = new StreamingApi.AzElRange();
        ret.FromGeomAer(from);
        return ret;
    }

    /// <summary>for converting a proto ScanPath into a C# TrajectoryRequest from the lrAgentLib</summary>
    public static TrajectoryRequest ToTrajectoryRequest(this ScanPathRequest req)
    {
        // At least one point is needed because the first point is the start position.
        if (req.Points.Count == 0) throw new ArgumentException("ScanPath request didn't contain any points");
        
        var builder = new TrajectoryRequestBuilder();
        // The first point is only a move to the start. Each later point is a scan leg whose
        // spacing comes from that point, so the first point's spacing is never used.
        builder.MoveTo(req.Points.First().NominalLocation.ToGeomAer());

        foreach (var pt in req.Points.Skip(1))
        {
            builder.ScanTo(pt.NominalLocation.ToGeomAer(), pt.PointSpacing);
        }
        return builder.ToTrajectoryRequest();
    }

    public static ScanPointAer ToApiScanPoint(this Geom.ScanPoint pt)
    {
        return new ScanPointAer
        {
            Azimuth = pt.Az,
            Elevation = pt.El,
            Range = pt.Range,
            Quality = pt.Quality,
            Index = pt.Index
        };
    }
    

    /// <summary>for converting a Geometry scan path into a StreamingApi point</summary>
    public static ScanPathResponse ToScanPathResponse(this IReadOnlyList<Geom.ScanPoint> pts)
    {
        // Keeps the input order, so index and quality stay with their point.
        return new() { Points = { pts.Select(p => p.ToApiScanPoint()) } };
    }
    
    public static void Append(this RepeatedField<ScanPointXyz> scanData, IEnumerable<Geom.ScanPoint> pts)
    {
        // Adds to what is already in scanData rather than replacing it.
        foreach (var pt in pts)
        {
            // The cast turns azimuth, elevation and range into X, Y, Z. Index and quality are
            // copied unchanged so each point still matches its AER form.
            var pointXyz = (Geom.Vector3D)pt;  // convert ScanPoint (aer) to point xyz
            scanData.Add(new ScanPointXyz { X = pointXyz.X, Y = pointXyz.Y, Z = pointXyz.Z, Index = pt.Index, Quality = pt.Quality });
        }
    }
}

}
