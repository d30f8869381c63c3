using System;
using System.Net.Sockets;
using AlbeNex.LR.Comm11.Messaging;

namespace AlbeNex.LR.Comm11.DataTypes;

/// <summary>
/// Structure containing all aspects of the coming point cloud data, including
/// Separated sections for the PointCloudSubHeader and PointCloudData, and the
/// full data buffer span as well.
/// </summary>
internal ref struct PointCloudFullData
{
    Span<byte> mc;
    public PointCloudSubHeader PcHeader;
    public PointCloudData PcData;
    public PointCloudFullData(Span<byte> pcBuffer)
    {
        Buffer = pcBuffer;
        // The buffer must hold at least PointCloudSubHeader.Size bytes, or Slice throws.
        PcHeader = new((pcBuffer.Slice(0, PointCloudSubHeader.Size)));
        // Point data is everything after the sub-header and may be empty when the buffer is
        // exactly header-sized.
        PcData = new(pcBuffer.Slice(PointCloudSubHeader.Size));
    }

    public Span<byte> Buffer
    {
        readonly get => mc;
        set => mc = value;
    }
}
