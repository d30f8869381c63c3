using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using Simulator;
using Xunit;

namespace HostSim.Tests
{
    /// <summary>
    /// Requests a host queues while Simulator6 is still working on an earlier one.
    /// </summary>
    [Collection("HostSim registry")]
    public class TxnQueueTests
    {
        [Fact]
        public void MeasureWithAMove_IsAnswered_WhenAPingIsQueuedDuringTheMove()
        {
            using (var device = new SimulatorFixture())
            {
                // With delays the move to the measure's point takes a second, and the ping arrives in it.
                device.Simulator.Options = new SimulatorOptions { NoDelay = false };
                device.Client.Send(new TxnClrMeasure(ClrCode.MEASURE, TargetType.TOOLING_BALL) { Id = 1, Range1 = 2.5, Az1 = 1.5, El1 = 0.05 });
                Thread.Sleep(300);
                device.Client.Send(new TxnUnknown(ClrCode.PING) { Id = 2 });

                var result = device.Client.WaitFor(t => t.Id == 1, 20000) as ITxnClrMeasure;
                Assert.NotNull(result);
                Assert.True(result.Success);
                Assert.InRange(result.Quality, 50, 75);
            }
        }
    }
}
