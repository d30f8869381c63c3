using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using Xunit;

namespace Gen11Apps.Tests;

/// <summary>The Scanner Tester's autocollimator simulator, as its connect toggle starts and stops it.</summary>
public class ScannerTesterAutocollimatorTests
{
    [Fact]
    public void StoppingRightAfterStartingReturns()
    {
        using var simulator = new Simulator();
        simulator.Connect("", out _);
        for (var i = 0; i < 20; i++)
        {
            var startStop = Task.Run(() => { simulator.StartStreaming(); simulator.StopStreaming(); });
            Assert.True(startStop.Wait(TimeSpan.FromSeconds(5)), $"stop {i} hung");
        }
    }
}
