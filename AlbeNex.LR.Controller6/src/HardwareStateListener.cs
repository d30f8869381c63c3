/*
 * Forwards the tracker's hardware state to a stack-light service through a named pipe. Init
 * subscribes to the connect, disconnect and hardware-state events. Each event queues
 * SetStackLightProc on the ThreadPool, so pipe I/O never runs on the thread that raised the event.
 * SetStackLightProc runs one message at a time under _sync, packs the state into a fixed message,
 * opens the pipe if needed and writes. The pipe is kept open between writes and closed after a
 * disconnect message. Because queued items can run in any order, _sync prevents overlapping writes
 * but does not keep states in event order.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace AlbeNex.LR.Controller6
{
    internal class HardwareStateListener
    {
        #region Native Methods

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateFile([MarshalAs(UnmanagedType.LPStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateNamedPipe([MarshalAs(UnmanagedType.LPStr)] string lpName, uint dwOpenMode, uint dwPipeMode, uint nMaxInstances, uint nOutBufferSize, uint nInBufferSize, uint nDefaultTimeOut, IntPtr pipeSecurityDescriptor);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(IntPtr handle, byte[] buffer, uint count, ref uint written, IntPtr lpOverlapped);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_SHARE_WRITE = 0x00000002;
        const uint OPEN_ALWAYS = 3;
        const int INVALID_HANDLE_VALUE = -1;
        const uint SECURITY_SQOS_PRESENT = 0x00100000;
        #endregion

        #region struct StackLightControlMsg
        /// <summary>
        /// Sequential layout with Pack = 1 and four Int32 fields makes a 16-byte message: version
        /// 1, the state value, then two zeros.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StackLightControlMsg
        {
            public Int32 Version;
            public Int32 Control; // uses HardwareState enumeration values
            public Int32 Reserved;
            public Int32 AdditionalSize;

            public StackLightControlMsg(int control)
            {
                Version = 1;
                Control = control;
                Reserved = 0;
                AdditionalSize = 0;
            }
        };
        #endregion

        private IClrControllerMV300 _controller;
        /// <summary>
        /// IntPtr.Zero means no pipe is open; ConnectPipe opens one on demand and ShutdownPipe
        /// resets it.
        /// </summary>
        private IntPtr _pipe = IntPtr.Zero;
        private object _sync = new Object();
        private static readonly ILog _log = LogManager.GetLogger();

        /// <summary>
        /// With a null controller nothing is subscribed, and no messages are ever sent.
        /// </summary>
        public void Init(IClrControllerMV300 controller)
        {
            _controller = controller;
            if (_controller != null)
            {
                _controller.Session.Connection.OnConnect += this.Connection_OnConnect;
                _controller.Session.Connection.OnDisconnect += this.Connection_OnDisconnect;
                _controller.OnHardwareState += this._controller_OnHardwareState;
            }
        }

        private void Connection_OnDisconnect(object sender, EventArgs e)
        {
            // A lost connection sends TrackerDisconnected, which also closes the pipe after
            // writing.
            ThreadPool.QueueUserWorkItem(SetStackLightProc, AlbeNex.LR.Core.HardwareState.TrackerDisconnected);
        }

        private void Connection_OnConnect(object sender, EventArgs e)
        {
            // On reconnect, the last state known to the session is resent; only ISessionMV300
            // sessions provide it.
            ISessionMV300 mv = _controller.Session as ISessionMV300;
            if (mv != null)
                ThreadPool.QueueUserWorkItem(SetStackLightProc, mv.MostRecentHardwareState);
        }

        private void _controller_OnHardwareState(object sender, ClrEventArgsTxn<ITxnHardwareState> e)
        {
            ThreadPool.QueueUserWorkItem(SetStackLightProc, e.Txn.State);
        }

        private void SetStackLightProc(object state)
        {
            lock (_sync)
            {
                // Two passes: if the first write throws, the pipe is shut down and the second pass
                // reopens it. If both passes fail, this state is dropped.
                for (int i = 0; i < 2; i++)
                {
                    // A failed open leaves the invalid handle value in _pipe, so ShutdownPipe
                    // clears it and IsPipeValid then skips the write.
                    if (!ConnectPipe())
                        ShutdownPipe();

                    try
                    {
                        if (IsPipeValid())
                        {
                            HardwareState hardwareState = (HardwareState)state;
                            StackLightControlMsg msg = new StackLightControlMsg((Int32)hardwareState);

                            byte[] buffer = new byte[Marshal.SizeOf(typeof(StackLightControlMsg))];
                            // Pinning the array gives StructureToPtr a fixed address to copy into;
                            // the handle is freed straight after because only the byte array is
                            // needed.
                            GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                            Marshal.StructureToPtr(msg, pinnedBuffer.AddrOfPinnedObject(), false);
                            pinnedBuffer.Free();

                            WritePipe(buffer);
                            _log.DebugFormat("Successfully wrote state '{0}' to stack light service", hardwareState);

                            if (hardwareState == HardwareState.TrackerDisconnected)
                                ClosePipe(); // hold open otherwise, for performance

                            // Returning here prevents a second write of the same state.
                            return;
                        }
                    }
                    catch (System.IO.IOException iex)
                    {
                        // pipe server closes named-pipe socket whenever client overflows the its read buffer
                        MError.Dismiss("Stack light service pipe closed by server. Retrying...", iex);
                        ShutdownPipe();

                    }
                    catch (Exception ex)
                    {
                        // WritePipe's Win32Exception is not an IOException, so write failures
                        // reported by WriteFile end up here.
                        MError.Dismiss("Error communicating with stack light service.", ex);
                        ShutdownPipe();
                    }
                }
            }
        }

        /// <summary>
        /// Reuses an open handle; a new one is created only when _pipe is zero. Returns false only
        /// when CreateFile fails.
        /// </summary>
        private bool ConnectPipe()
        {
            if (_pipe == IntPtr.Zero)
            {
                _pipe = CreateFile("\\\\.\\pipe\\NMLRStackLight",
                                   GENERIC_WRITE,
                                   FILE_SHARE_WRITE,
                                   IntPtr.Zero,
                                   OPEN_ALWAYS,
                                   SECURITY_SQOS_PRESENT,
                                   IntPtr.Zero);

                if ((long)_pipe == INVALID_HANDLE_VALUE)
                    return false;
            }
            return true;
        }

        private bool IsPipeValid()
        {
            return (_pipe != IntPtr.Zero);
        }

        /// <summary>
        /// Writes synchronously without overlapped I/O. A failed call throws with the Win32 error
        /// code, and a short write is also treated as an error.
        /// </summary>
        private void WritePipe(byte[] buffer)
        {
            uint count = 0;
            if (!WriteFile(_pipe, buffer, (uint)buffer.Length, ref count, IntPtr.Zero))
                throw new System.ComponentModel.Win32Exception("Stack Light named pipe write error (err=" + Marshal.GetLastWin32Error() + ")");

            if (count != buffer.Length)
                MError.Throw(string.Format("Stack Light named pipe write error (byte count error {0} != {1}).", count, buffer.Length));
        }

        private void ClosePipe()
        {
            ShutdownPipe();
        }

        /// <summary>
        /// Safe to call repeatedly: it closes only a handle that is held and then marks the pipe as
        /// not open.
        /// </summary>
        private void ShutdownPipe()
        {
            if (_pipe != IntPtr.Zero)
            {
                CloseHandle(_pipe);
                _pipe = IntPtr.Zero;
            }
        }
    }
}
