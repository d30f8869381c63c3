using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.Core;
using Simulator;
using Xunit;

namespace Gen5.Tests
{
    /// <summary>
    /// A generation-5 client session (Comm5) connecting to the generation-5 device stand-in
    /// (Simulator5 on the HostSim Server) over loopback: the connect hand-shake and the session's
    /// start-up exchange (reset, scanner info, version, laser types) must complete.
    /// </summary>
    public class Gen5ConnectTests
    {
        [Fact]
        public void SessionConnectsToSimulator5AndFinishesStartup()
        {
            Server server = new Server(new ServerStartupParameters());
            Assert.True(server.InitializeServer());
            using (Simulator5.Simulator sim = new Simulator5.Simulator(server))
            {
                sim.Options = new SimulatorOptions { NoDelay = true };
                Session session = new Session();
                string message = null;
                ManualResetEvent started = new ManualResetEvent(false);
                session.OnMessageBoxEvent += (s, e) => message = e.Message;
                session.Connection.OnConnect += (s, e) => started.Set();
                ((Connection)session.Connection).BeginConnect(new IPEndPoint(IPAddress.Loopback, server.Port), "localhost", 10000);

                Stopwatch sw = Stopwatch.StartNew();
                while (!started.WaitOne(50) && message == null && sw.ElapsedMilliseconds < 30000)
                {
                }

                Assert.Null(message);
                Assert.True(started.WaitOne(0));
                Assert.True(session.Connection.Initialized);
                session.Connection.Disconnect();
            }
        }

        [Fact]
        public void Simulator5AcceptsTheNextClientAfterOneDropsMidTransaction()
        {
            Server server = new Server(new ServerStartupParameters());
            Assert.True(server.InitializeServer());
            using (Simulator5.Simulator sim = new Simulator5.Simulator(server))
            {
                sim.Options = new SimulatorOptions { NoDelay = true };
                for (int client = 0; client < 2; client++)
                {
                    using (TcpClient snd = new TcpClient("127.0.0.1", server.Port + 1))
                    using (TcpClient rcv = new TcpClient("127.0.0.1", server.Port))
                    {
                        var reply = snd.GetStream().ReadAsync(new byte[144], 0, 144); // the connect reply
                        Assert.True(reply.Wait(10000) && reply.Result > 0);
                        rcv.GetStream().Write(new byte[10], 0, 10); // part of a transaction, then gone
                    }
                }
            }
        }

        /// <summary>
        /// A stop needs no lock; when its send fails, the send's error is returned.
        /// </summary>
        [Fact]
        public void StopSentWithNoLockReturnsTheSendError()
        {
            Server server = new Server(new ServerStartupParameters());
            Assert.True(server.InitializeServer());
            using (Simulator5.Simulator sim = new Simulator5.Simulator(server))
            {
                sim.Options = new SimulatorOptions { NoDelay = true };
                Session session = StartedSession(server);
                // An unconnected socket in the send socket's place fails the send, and the device sees
                // no close that could drop the connection first.
                FieldInfo snd = typeof(Connection).GetField("_sockSnd", BindingFlags.NonPublic | BindingFlags.Instance);
                using ((Socket)snd.GetValue(session.Connection))
                {
                    snd.SetValue(session.Connection, new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
                    Assert.Equal((int)ClrError.SocketClosed, session.ForceStop());
                }
            }
        }

        /// <summary>
        /// When the start-up exchange cannot get the session's lock, the connection is dropped and
        /// the user told, as for a timeout.
        /// </summary>
        [Fact]
        public void StartupThatCannotLockTheSessionDisconnectsAndTellsTheUser()
        {
            Server server = new Server(new ServerStartupParameters());
            Assert.True(server.InitializeServer());
            using (Simulator5.Simulator sim = new Simulator5.Simulator(server))
            {
                sim.Options = new SimulatorOptions { NoDelay = true };
                Session session = StartedSession(server);
                string message = null;
                session.OnMessageBoxEvent += (s, e) => message = e.Message;
                Assert.NotNull(session.LockManager.AcquireLock(TimeSpan.Zero, LRLock.LRLockType.ManualRelease));
                typeof(Session).GetMethod("OnInternalConnectWorker", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, new object[] { null });
                Assert.Equal(AlbeNex.LR.Comm5.Properties.Resources.TimeoutConnecting, message);
                Assert.False(session.Connection.Connected);
            }
        }

        /// <summary>
        /// A connection change while a lock is held releases it to none of the queued callers.
        /// </summary>
        [Fact]
        public void ConnectionChangeGivesTheHeldLockToNoQueuedCaller()
        {
            LockManager manager = new LockManager();
            manager.SetConnected(true);
            Assert.NotNull(manager.AcquireLock(TimeSpan.Zero, LRLock.LRLockType.ManualRelease));
            ILRLock queued = null;
            Thread waiter = new Thread(() => queued = manager.AcquireLock(TimeSpan.FromSeconds(5), LRLock.LRLockType.ManualRelease));
            waiter.Start();
            Thread.Sleep(500);
            manager.SetConnected(false);
            waiter.Join();
            Assert.Null(queued);
        }

        private static Session StartedSession(Server server)
        {
            Session session = new Session();
            ManualResetEvent started = new ManualResetEvent(false);
            session.Connection.OnConnect += (s, e) => started.Set();
            ((Connection)session.Connection).BeginConnect(new IPEndPoint(IPAddress.Loopback, server.Port), "localhost", 10000);
            Assert.True(started.WaitOne(30000));
            return session;
        }

        /// <summary>
        /// A drive file saved with a non-identity transform loads back with that transform, so its
        /// file-frame coordinates map to the same instrument positions.
        /// </summary>
        [Fact]
        public void DriveFileSavedWithATransformMapsItsTargetsBackToTheSamePlace()
        {
            var file = new AlbeNex.LR.Core5.CalDriveFile();
            file.Transform.SetTransform(0.5, -0.2, 0.1, 0.3, 0.0, 0.0);
            var m = (AlbeNex.LR.Core5.CalDriveFileMeasurement)file.NewMeasurement();
            m.TargetName = "TB1";
            m.Range = 5.0; m.Az = 0.2; m.El = 0.1;
            file.Measurements.Add(m);
            string path = System.IO.Path.GetTempFileName();
            file.Save(path);
            var back = new AlbeNex.LR.Core5.CalDriveFile();
            back.Load(path);
            System.IO.File.Delete(path);

            var expected = m.AER.ToAsiPoint3D();
            var actual = back.Transform.Multiply(back.Measurements[0].PointNom);
            Assert.Equal(expected.X, actual.X, 5);
            Assert.Equal(expected.Y, actual.Y, 5);
            Assert.Equal(expected.Z, actual.Z, 5);
        }
    }
}
