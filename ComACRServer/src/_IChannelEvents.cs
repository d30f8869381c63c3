/*
 * Declares the callback contract a channel object uses to raise its events, plus one managed
 * delegate type per event with matching parameters. The interface is IDispatch-only, so each event
 * is invoked by DispId through IDispatch::Invoke. The numbers therefore matter and declaration
 * order does not.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer
{
    // ────────────────────────────────────────────────────────────────
    // _IChannelEvents.cs
    //
    // Dispinterface for channel events.
    // GUID 957F976B-D90E-47E8-94FD-6C4A35FE19B5
    //
    // IDL dispids:
    //   1 : StatusWaiting(long msgID, long error)
    //   2 : WatchdogTimeout()
    //   3 : WatchdogReconnect()
    //   4 : DataWaiting()
    //   5 : AlarmEvent(long iAlarmType, long iAlarmParm, long iAlarmCnt)
    // ────────────────────────────────────────────────────────────────

    [ComImport]
    [Guid("957F976B-D90E-47E8-94FD-6C4A35FE19B5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IChannelEvents
    {
        /// <summary>
        /// A COM long is 32 bits, so int matches it. The delegate below keeps the same order, msgID
        /// then error.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StatusWaiting([In] int msgID, [In] int error);

        /// <summary>
        /// PreserveSig appears only on this event and WatchdogReconnect. It tells the runtime to
        /// keep the declared void signature instead of rewriting it to return an HRESULT.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WatchdogTimeout();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WatchdogReconnect();

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataWaiting();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AlarmEvent([In] int iAlarmType, [In] int iAlarmParm, [In] int iAlarmCnt);
    }

    // ── Event handler delegates ──────────────────────────────────────────────

    [ComVisible(false)]
    public delegate void _IChannelEvents_StatusWaitingEventHandler([In] int msgID, [In] int error);

    /// <summary>
    /// ComVisible(false) keeps these delegates out of the COM type information; they serve managed
    /// handlers only.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IChannelEvents_WatchdogTimeoutEventHandler();

    [ComVisible(false)]
    public delegate void _IChannelEvents_WatchdogReconnectEventHandler();

    [ComVisible(false)]
    public delegate void _IChannelEvents_DataWaitingEventHandler();

    [ComVisible(false)]
    public delegate void _IChannelEvents_AlarmEventEventHandler([In] int iAlarmType,
                                                                 [In] int iAlarmParm,
                                                                 [In] int iAlarmCnt);
}
