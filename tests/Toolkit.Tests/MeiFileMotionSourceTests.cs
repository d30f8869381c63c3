using System;
using System.IO;
using AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// An MEI motion response file charted through its file source (AlbeNex.LR.ToolkitUI).
    /// </summary>
    public class MeiFileMotionSourceTests
    {
        [Fact]
        public void AzimuthCountsAreChartedInDegrees()
        {
            // 204800 counts at 204800 counts per degree, home 0: one degree
            string input = Path.Combine(Path.GetTempPath(), "mei_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(input, new[] { "# MotionResponseFile", "# Axis=0", "# CountsToDegree=204800", "0,204800,204800,0,0" });
            var source = new MeiFileMotionSource(input, new MotionSettings());
            MeiTimeMotionData data = null;
            source.OnMotionSourceUpdate += (s, e) => data = (MeiTimeMotionData)e;

            try { Assert.True(source.Start()); }
            finally { File.Delete(input); }

            Assert.Equal(new[] { 1.0 }, data.ActData);
            Assert.Equal(new[] { 1.0 }, data.CmdData);
        }
    }
}
