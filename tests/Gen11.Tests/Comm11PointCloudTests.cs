using AlbeNex.LR.Comm11.Messaging;
using Xunit;

namespace Gen11.Tests;

public class Comm11PointCloudTests
{
    /// <summary>
    /// The range scale and the scan-path flag share the metadata word: setting either, in any
    /// order, leaves the other as it was.
    /// </summary>
    [Fact]
    public void RangeScaleAndScanPathFlagKeepEachOther()
    {
        var header = new PointCloudSubHeader(new byte[PointCloudSubHeader.Size]);
        header.ScanPathFlag = true;
        header.RangeScale = 1000;
        Assert.True(header.ScanPathFlag);
        Assert.Equal(1000, header.RangeScale);

        header.RangeScale = 2047;
        header.ScanPathFlag = false;
        Assert.Equal(2047, header.RangeScale);
        Assert.False(header.ScanPathFlag);
    }
}
