using System.Reflection;
using System.Threading;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Core;
using Xunit;

namespace Gen5.Tests
{
    /// <summary>
    /// Requests queued on Simulator5's transaction handler, which starts a worker for each one.
    /// </summary>
    public class Simulator5QueueTests
    {
        private static byte[] Bytes(AlbeNex.LR.Comm.ITxn txn)
        {
            return new ClrTransaction(txn).ToBytes();
        }

        [Fact]
        public void WorkerEndsQuietlyWhenItsRequestIsRemovedBeforeItTakesIt()
        {
            var handler = new Simulator5.TxnHandler(new Simulator5.LaserRadar());
            object queueLock = typeof(Simulator5.TxnHandler).GetField("_taskListLock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (queueLock)
            {
                handler.AddTaskToList(Bytes(new TxnUnknown(ClrCode.EnableLaserScanGet) { Id = 7 }));
                handler.StartProcessingTaskList();
                Thread.Sleep(500); // the worker has seen the request and waits for the queue
                handler.RemoveTxnID(7);
            }
            handler.StopProcessingTaskList();
            Assert.True(handler.TaskListEmpty);
        }

        [Fact]
        public void RequestThatFailsIsStillAnswered()
        {
            var laserRadar = new Simulator5.LaserRadar();
            var handler = new Simulator5.TxnHandler(laserRadar);
            ClrTransaction reply = null;
            var answered = new ManualResetEvent(false);
            handler.OnSendResponse += (s, e) => { reply = e.ClrTxn; answered.Set(); };
            // The simulated device has no definition of the Application configuration.
            handler.AddTaskToList(Bytes(new TxnClrConfiguration(ConfigType.Application) { ClrCode = ClrCode.ConfigurationGet, Id = 5 }));
            handler.StartProcessingTaskList();

            Assert.True(answered.WaitOne(5000));
            Assert.Equal(5, reply.TransID);
            Assert.Equal(-1, laserRadar.CurrentTxnID);
            handler.StopProcessingTaskList();
        }

        [Fact]
        public void RetroReflectorIsMeasuredWhenARequestArrivesDuringItsMove()
        {
            var laserRadar = new Simulator5.LaserRadar();
            var handler = new Simulator5.TxnHandler(laserRadar);
            AlbeNex.LR.Comm.ITxn measured = null;
            var done = new ManualResetEvent(false);
            laserRadar.OnMeasureComplete += (s, e) => { measured = e.Txn; done.Set(); };
            // The move to the first point takes a second; the second request arrives in it.
            handler.AddTaskToList(Bytes(new TxnClrMeasureRetroReflector { ClrCode = ClrCode.SetTargetType, TargetType = TargetType.RetroReflector, Id = 1, Range1 = 2.5, Az1 = 1.5, El1 = 0.05 }));
            handler.StartProcessingTaskList();
            Thread.Sleep(300);
            handler.AddTaskToList(Bytes(new TxnUnknown(ClrCode.EnableLaserScanGet) { Id = 2 }));
            handler.StartProcessingTaskList();

            Assert.True(done.WaitOne(10000));
            Assert.Equal(1, measured.Id);
            handler.StopProcessingTaskList();
        }
    }
}
