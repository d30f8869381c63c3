using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;

namespace HostSim.Tests
{
    /// <summary>
    /// A host as the gen-6 client is one: sends on the device's port P, receives on P+1, frames
    /// with Comm6's ClrTransaction and parses replies with Comm6's TransactionParser.
    /// </summary>
    internal sealed class Comm6Client : IDisposable
    {
        private readonly TcpClient _send = new TcpClient();
        private readonly TcpClient _receive = new TcpClient();
        private readonly TransactionParser _parser = new TransactionParser(new FirmwareVersion());
        private readonly TransIdFactory _ids = new TransIdFactory();
        private readonly List<ITxn> _received = new List<ITxn>();
        private readonly Thread _reader;
        private volatile bool _closing;

        public Comm6Client(int port)
        {
            _send.Connect(IPAddress.Loopback, port);
            _receive.Connect(IPAddress.Loopback, port + 1);
            _parser.Stream = _receive.GetStream();
            _parser.OnParsedTransaction += (s, e) => { lock (_received) { _received.Add(e.Txn); Monitor.PulseAll(_received); } };
            _reader = new Thread(() =>
            {
                try { while (!_closing) _parser.DataAvailable(); }
                catch { }
            }) { IsBackground = true };
            _reader.Start();
        }

        /// <summary>Sends the request and waits for the first transaction that matches.</summary>
        public ITxn Request(Txn request, Func<ITxn, bool> isReply, int timeoutMSEC = 10000)
        {
            request.Id = _ids.Next;
            Send(request);
            return WaitFor(isReply, timeoutMSEC);
        }

        /// <summary>Sends the request and waits for the reply carrying its transaction id.</summary>
        public ITxn Request(Txn request, int timeoutMSEC = 10000)
        {
            request.Id = _ids.Next;
            int id = request.Id;
            Send(request);
            return WaitFor(t => t.Id == id, timeoutMSEC);
        }

        public void Send(Txn request)
        {
            byte[] bytes = new ClrTransaction(request).ToBytes();
            _send.GetStream().Write(bytes, 0, bytes.Length);
        }

        public ITxn WaitFor(Func<ITxn, bool> match, int timeoutMSEC = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMSEC);
            lock (_received)
            {
                while (true)
                {
                    int i = _received.FindIndex(t => match(t));
                    if (i >= 0)
                    {
                        ITxn txn = _received[i];
                        _received.RemoveAt(i);
                        return txn;
                    }
                    TimeSpan left = end - DateTime.Now;
                    if (left <= TimeSpan.Zero) return null;
                    Monitor.Wait(_received, left);
                }
            }
        }

        public void Dispose()
        {
            _closing = true;
            _send.Close();
            _receive.Close();
        }
    }
}
