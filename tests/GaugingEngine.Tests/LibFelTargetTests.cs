using AlbeNex.LR.GaugingEngine;
using Xunit;

namespace GaugingEngine.Tests
{
    public class LibFelTargetTests
    {
        [Fact]
        public void LibFelTarget_ForATypedFeature_TakesItsMeasurementSettings()
        {
            var target = new LibFelTarget(new LibFelFeature("hole 1", "Hole"));
            target.RescanThreshold = 0.002;
            target.SearchEnabled = true;
            Assert.Equal(0.002, target.RescanThreshold, 9);
            Assert.True(target.SearchEnabled);
        }
    }
}
