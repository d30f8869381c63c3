using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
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

        [Fact]
        public void Worker_KeepsRunning_WhenTheQueueIsClearedBeforeItTakesARequest()
        {
            var handler = new Simulator6.TxnHandler(new Simulator6.LaserRadar(ScannerType.MV430, 6, 0, "lr"), null);
            object queueLock = typeof(Simulator6.TxnHandler).GetField("_taskListLock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (queueLock)
            {
                handler.AddTaskToList(new ClrTransaction(new TxnUnknown(ClrCode.PING) { Id = 1 }).ToBytes());
                Thread.Sleep(500); // the worker has seen the request and waits for the queue
                handler.ClearTaskList();
            }
            Assert.True(Task.Run(() => handler.WaitForTaskListEmpty()).Wait(5000));
            handler.Shutdown();
        }

        [Fact]
        public void WaitForTheQueueToDrain_Blocks_WhileAQueuedRequestIsUnprocessed()
        {
            var handler = new Simulator6.TxnHandler(new Simulator6.LaserRadar(ScannerType.MV430, 6, 0, "lr"), null);
            handler.Shutdown(); // no worker takes the request
            handler.AddTaskToList(new ClrTransaction(new TxnUnknown(ClrCode.PING) { Id = 1 }).ToBytes());
            Assert.False(Task.Run(() => handler.WaitForTaskListEmpty()).Wait(500));
        }

        [Fact]
        public void Dispose_Returns_WhileADopplerStreamRuns()
        {
            var device = new SimulatorFixture();
            device.Client.Send(new TxnClrMeasureDopplerAcceleration(256) { Id = 1 });
            Thread.Sleep(500); // the stream runs until stopped
            Assert.True(Task.Run(() => device.Dispose()).Wait(10000));
        }
    }
}
