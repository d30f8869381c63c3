using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The hosts a HostBroadcastListener hears, one row each (name, address, port, state). Picking
    /// a row raises OnSelectedHostChanged with the host and why it may not be picked.
    /// </summary>
    internal class HostsListViewCtrl : UserControl
    {
        private readonly ListView _list = new ListView();
        private HostBroadcastListener _listener;
        private readonly List<ClrHost> _hosts = new List<ClrHost>();

        public event EventHandler<SelectedHostChangedEventArgs> OnSelectedHostChanged;

        public HostsListViewCtrl()
        {
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.HideSelection = false;
            _list.Columns.Add("Host", 140);
            _list.Columns.Add("Address", 120);
            _list.Columns.Add("Port", 60);
            _list.Columns.Add("State", 100);
            _list.SelectedIndexChanged += List_SelectedIndexChanged;
            _list.DoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(_list);
        }

        /// <summary>
        /// The listener whose hosts are shown; the list follows its host records.
        /// </summary>
        public HostBroadcastListener Listener
        {
            get { return _listener; }
            set
            {
                if (_listener != null)
                {
                    _listener.OnHostStatusChanged -= Listener_OnHostStatusChanged;
                    _listener.ActiveHosts.OnItemAdded -= Listener_OnHostAdded;
                    _listener.ActiveHosts.OnItemRemoved -= Listener_OnHostStatusChanged;
                }
                _listener = value;
                if (_listener != null)
                {
                    _listener.OnHostStatusChanged += Listener_OnHostStatusChanged;
                    // the listener raises OnHostStatusChanged only for hosts it already lists: the
                    // list's own events tell of hosts heard first and of hosts aged out
                    _listener.ActiveHosts.OnItemAdded += Listener_OnHostAdded;
                    _listener.ActiveHosts.OnItemRemoved += Listener_OnHostStatusChanged;
                    RefreshHosts();
                }
            }
        }

        /// <summary>
        /// The host of the picked row, or null.
        /// </summary>
        public ClrHost SelectedHost
        {
            get
            {
                if (_list.SelectedIndices.Count == 0)
                {
                    return null;
                }
                return _hosts[_list.SelectedIndices[0]];
            }
        }

        /// <summary>
        /// Number of hosts shown.
        /// </summary>
        public int HostCount
        {
            get { return _hosts.Count; }
        }

        internal static ClrHost.HostStatus StatusOf(ClrHost host)
        {
            ClrHost.HostStatus status = ClrHost.HostStatus.None;
            if ((host.Status & HostType.Unavailable) != 0)
            {
                status |= ClrHost.HostStatus.InUse;
            }
            if (host.IPAddr == null || host.IPAddr.Equals(IPAddress.None) || host.Port <= 0)
            {
                status |= ClrHost.HostStatus.Invalid;
            }
            return status;
        }

        private void Listener_OnHostAdded(ClrHostEntry hst, int nIndex)
        {
            Listener_OnHostStatusChanged(hst);
        }

        private void Listener_OnHostStatusChanged(ClrHost hst)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(RefreshHosts));
            }
        }

        /// <summary>
        /// Rebuilds the rows from the listener's active hosts, keeping the picked host picked.
        /// </summary>
        public void RefreshHosts()
        {
            if (_listener == null)
            {
                return;
            }
            ClrHost picked = SelectedHost;
            ClrHost[] hosts;
            lock (_listener.ActiveHosts)
            {
                hosts = _listener.ActiveHosts.ToArray();
            }
            _list.BeginUpdate();
            _list.Items.Clear();
            _hosts.Clear();
            foreach (ClrHost h in hosts)
            {
                _hosts.Add(h);
                ClrHost.HostStatus st = StatusOf(h);
                var item = new ListViewItem(new[]
                {
                    h.HostName ?? string.Empty,
                    h.IPAddr != null ? h.IPAddr.ToString() : string.Empty,
                    h.Port.ToString(),
                    st == ClrHost.HostStatus.None ? "Available" : st.ToString()
                });
                _list.Items.Add(item);
                if (picked != null && Equals(picked.IPAddr, h.IPAddr) && picked.Port == h.Port)
                {
                    item.Selected = true;
                }
            }
            _list.EndUpdate();
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClrHost host = SelectedHost;
            if (host != null && OnSelectedHostChanged != null)
            {
                OnSelectedHostChanged(this, new SelectedHostChangedEventArgs(new SelectedHostInfo(host, StatusOf(host))));
            }
        }
    }

    /// <summary>
    /// A host picked in the host list, with its list state.
    /// </summary>
    internal class SelectedHostInfo
    {
        public SelectedHostInfo(ClrHost host, ClrHost.HostStatus status)
        {
            Host = host;
            Status = status;
        }

        public ClrHost Host { get; private set; }

        public ClrHost.HostStatus Status { get; private set; }

        public IPAddress IPAddr
        {
            get { return Host.IPAddr; }
        }

        public int Port
        {
            get { return Host.Port; }
        }
    }

    internal class SelectedHostChangedEventArgs : EventArgs
    {
        public SelectedHostChangedEventArgs(SelectedHostInfo host)
        {
            HostSel = host;
        }

        public SelectedHostInfo HostSel { get; private set; }
    }
}
