using System.Threading;
using System.Threading.Tasks;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI6;
using Xunit;

namespace Toolkit.Tests
{
    public sealed partial class ToolkitJobTests
    {
        [Fact]
        public void StressTestStopReturnsWhenTheReturnMoveIsAnsweredAtOnce()
        {
            Assert.True(_main.Connect("127.0.0.1", _server.Port, 10000));
            var stress = new StressTest(_main.Context.UI, "Tooling Ball");
            var moved = new ManualResetEvent(false);
            stress.UpdateStats += (s, e) => { if (e.Stats.Movements > 0) moved.Set(); };
            bool stopping = false;
            // the worker is held up once it has sent the return move, so the reply is handled first
            ((ISessionInternal)_main.Context.Controller.Session).OnSentTransaction += (s, e) => { if (stopping && e.Txn.ClrCode == ClrCode.MOVE) Thread.Sleep(300); };

            stress.Run();
            Assert.True(moved.WaitOne(10000));
            stopping = true;

            Assert.True(Task.Run(() => stress.Stop()).Wait(10000));
        }
    }
}
