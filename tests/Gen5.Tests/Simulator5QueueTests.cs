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
    }
}
