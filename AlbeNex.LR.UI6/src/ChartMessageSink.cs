using System;
using System.Windows.Forms;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Lets ClrUI.ShowChart be called from any thread: ShowChart sends ShowChartMessage to the
    /// host's parent window, and this sink, attached to that window, opens the chart on the
    /// window's own thread (ClrUI.OnShowChart).
    /// </summary>
    internal class ChartMessageSink : IDisposable
    {
        private readonly NativeWindowListener _listener;
        private NativeWindow _parent;
        private bool _connected;

        public ChartMessageSink(ClrUI ui)
        {
            _listener = new NativeWindowListener(ui);
        }

        /// <summary>
        /// The window whose messages are watched; the sink follows a new parent at once when
        /// connected.
        /// </summary>
        public NativeWindow Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                if (_connected)
                {
                    Attach();
                }
            }
        }

        private readonly System.Collections.Generic.Dictionary<string, bool> _suppressOverrides = new System.Collections.Generic.Dictionary<string, bool>();

        /// <summary>
        /// Whether the named chart's form is kept from opening (false when never set).
        /// </summary>
        public bool GetOverrideSuppressChartForm(string chartName)
        {
            lock (_suppressOverrides)
            {
                bool suppress;
                return _suppressOverrides.TryGetValue(chartName, out suppress) && suppress;
            }
        }

        public void SetOverrideSuppressChartForm(string chartName, bool bSuppress)
        {
            lock (_suppressOverrides)
            {
                _suppressOverrides[chartName] = bSuppress;
            }
        }

        /// <summary>
        /// The charts whose forms are kept from opening now.
        /// </summary>
        public string[] OverrideSuppressChartForms
        {
            get
            {
                lock (_suppressOverrides)
                {
                    var names = new System.Collections.Generic.List<string>();
                    foreach (var pair in _suppressOverrides)
                    {
                        if (pair.Value)
                        {
                            names.Add(pair.Key);
                        }
                    }
                    return names.ToArray();
                }
            }
        }

        public void Connect()
        {
            _connected = true;
            Attach();
        }

        public void Disconnect()
        {
            _connected = false;
            _listener.ReleaseHandle();
        }

        public void Dispose()
        {
            Disconnect();
        }

        private void Attach()
        {
            _listener.ReleaseHandle();
            if (_parent != null && _parent.Handle != IntPtr.Zero)
            {
                _listener.AssignHandle(_parent.Handle);
            }
        }

        /// <summary>
        /// Watches the parent window for ShowChartMessage.
        /// </summary>
        internal class NativeWindowListener : NativeWindow
        {
            /// <summary>
            /// The window message that asks for the pending chart to be shown.
            /// </summary>
            public static readonly uint ShowChartMessage = Win32.RegisterWindowMessage("CLRUI_ShowChart");

            private readonly ClrUI _ui;

            public NativeWindowListener(ClrUI ui)
            {
                _ui = ui;
            }

            protected override void WndProc(ref Message m)
            {
                if ((uint)m.Msg == ShowChartMessage)
                {
                    _ui.OnShowChart();
                    return;
                }
                base.WndProc(ref m);
            }
        }
    }
}
