// Stand-in for the "ComACRServerLib" interop view of the same Parker ACR COM server
// (ComACRServerLib.Channel), as the generation-6 toolkit's AriesController (AlbeNex.LR.ToolkitUI6) drives it: the
// channel of ChannelClass.cs beside this file, plus the server's custom status groups. AddACRCustom
// registers a comma-separated list of P-parameters and returns its message id; while connected, the
// server polls every group each nStatusWaitRate ms and raises StatusWaiting(id, 0), after which
// GetStatus(id) returns the group's status words. Only the members AlbeNex.LR.ToolkitUI6 calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ComACRServerLib
{
    internal delegate void StatusWaitingHandler(int msgID, int error);

    internal class Channel : ComACRServer.ChannelClass, IDisposable
    {
        private readonly object _groupsGate = new object();
        private readonly Dictionary<int, string[]> _groups = new Dictionary<int, string[]>();
        private readonly Timer _poll;
        private int _nextId = 1;

        public Channel()
        {
            _poll = new Timer(Poll, null, Timeout.Infinite, Timeout.Infinite);
        }

        public event StatusWaitingHandler StatusWaiting;

        public bool isOffline => !TestConnect();

        public new void Connect(int transport, int index)
        {
            base.Connect(transport, index);
            _poll.Change(nStatusWaitRate, nStatusWaitRate);
        }

        public int AddACRCustom(string request)
        {
            var parameters = request.Split(',').Select(p => p.Trim()).ToArray();
            lock (_groupsGate)
            {
                _groups[_nextId] = parameters;
                return _nextId++;
            }
        }

        /// <summary>The status words of the comma-separated parameters.</summary>
        public new int[] GetACRCustom(string request)
        {
            return request.Split(',').Select(p => FirstWord(base.GetACRCustom(p.Trim()))).ToArray();
        }

        public object GetStatus(int msgId)
        {
            string[] parameters;
            lock (_groupsGate)
            {
                if (!_groups.TryGetValue(msgId, out parameters))
                    throw new ArgumentException($"ACR channel: no status group {msgId}");
            }

            return parameters.Select(p => FirstWord(base.GetACRCustom(p))).ToArray();
        }

        private static int FirstWord(object reply) => Convert.ToInt32(((IList)reply)[0]);

        private void Poll(object state)
        {
            if (!TestConnect())
                return;
            int[] ids;
            lock (_groupsGate) ids = _groups.Keys.ToArray();
            foreach (var id in ids)
                StatusWaiting?.Invoke(id, 0);
        }

        public void Dispose() => _poll.Dispose();
    }
}
