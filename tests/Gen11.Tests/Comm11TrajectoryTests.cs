using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using Plan = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Plan;
using Transform = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Transform;
using Google.Protobuf;
using Xunit;

namespace Gen11.Tests;

public class Comm11TrajectoryTests
{
    [Fact]
    public void BuilderMakesTheRequestSentToTheHead()
    {
        var request = new TrajectoryRequestBuilder(0.1, 0.2, 5.0)
            .SetSnapshotSettings(raw: true, imageFormat: SnapshotImageFormat.Jpg)
            .BeginGeometryHint("Circle", "Radius", 0.01)
            .ScanTo(new AzElRange(0.11, 0.2, 5.0), 0.001)
            .ScanTo(new AzElRange(0.12, 0.2, 5.0), 0.001)
            .EndGeometryHint()
            .TakeSnapshot()
            .SetRangeInCountsFlag()
            .ToTrajectoryRequest();

        Assert.Equal(4, request.Points.Count);
        Assert.True(double.IsNaN(request.Points[0].PointSpacing));   // the start is a move
        Assert.Equal(0.001, request.Points[2].PointSpacing);
        Assert.Equal(-1.0, request.Points[3].PointSpacing);          // the snapshot row
        Assert.Equal(new[] { "RangeInCounts" }, request.Flags);
        var hint = Assert.Single(request.GeometryHints);
        Assert.Equal(("Circle", 1, 3, 0.01), (hint.GeomType, hint.StartIndex, hint.EndIndex, hint.Values["Radius"]));
        Assert.Equal(SnapshotImageFormat.Jpg, request.SnapshotSettings.ImageFormat);

        // What goes on the wire parses back to the same request, and the message binds to the
        // LrControl descriptor the head speaks.
        Assert.Equal(request, TrajectoryRequest.Parser.ParseFrom(request.ToByteArray()));
        Assert.Equal("TrajectoryRequest", TrajectoryRequest.Descriptor.Name);
        Assert.Equal("LrControl", LrControl.Descriptor.Name);
    }

    [Fact]
    public void RequestOverThePointLimitIsRefused()
    {
        var builder = new TrajectoryRequestBuilder(0.1, 0.2, 5.0);
        for (var i = 0; i < TrajectoryRequestBuilder.MaxTrajectoryPoints; i++)
        {
            builder.TravelTo(0.1, 0.2, 5.0);
        }

        Assert.Throws<InvalidOperationException>(() => builder.ToTrajectoryRequest());
    }

    [Fact]
    public void SavedPlanParsesBackWithItsActiveTransform()
    {
        // A quarter turn about Z: its zero diagonal terms and IsIdentity=false are defaults, left off the wire.
        var plan = new Plan { ActiveTransform = new Transform { IsValid = true, R12 = -1, R21 = 1, R33 = 1, Tx = 0.5 } };

        Assert.Equal(plan.ActiveTransform, Plan.Parser.ParseFrom(plan.ToByteArray()).ActiveTransform);
    }
}
