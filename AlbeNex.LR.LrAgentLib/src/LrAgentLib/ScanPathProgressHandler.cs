using Grpc.Core;
using Geom = AlbeNex.LR.Geom11;
using StreamingApi = AlbeNex.LR.Api.Grpc;

namespace AlbeNex.LR.LrAgentLib
{
/// <summary>
/// Sends each batch of scan points to the caller's stream as soon as the scan reports it, and keeps
/// a running total of points reported.
/// </summary>
internal class ScanPathProgressHandler : IProgress<IReadOnlyList<Geom.ScanPoint>>
{
    public ScanPathProgressHandler(IServerStreamWriter<StreamingApi.ScanPathResponse> responseStream)
    {
        ResponseStream = responseStream;
    }
    private IServerStreamWriter<StreamingApi.ScanPathResponse> ResponseStream { get; }
    
    public int NumPoints;

    public void Report(IReadOnlyList<Geom.ScanPoint> value)
    {
        try
        {
            NumPoints += value.Count;
            // Blocks until the write finishes, so batches go out in order and one write never
            // overlaps another on the stream.
            ResponseStream.WriteAsync(ProtoHelpers.ToScanPathResponse(value)).GetAwaiter().GetResult();
        }
        catch(Exception ex)
        {
            // We want to allow the scan to continue, even if we had an error sending the points back to the caller.
        }
    }
}
}
