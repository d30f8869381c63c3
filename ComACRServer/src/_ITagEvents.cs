/*
 * Declares the IDispatch-only callback contract for tag events and a managed delegate type for
 * each event, with parameters that mirror the event methods. The source calls events by DispId, so
 * those numbers, not member order, must stay as they are.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer
{
    // ────────────────────────────────────────────────────────────────
    // _ITagEvents.cs
    //
    // Dispinterface for tag events.
    // GUID 5926AD89-5F53-4066-84E9-27ADADDDB5E5
    //
    // IDL dispids:
    //   1 : DataChange(long msgID, long error)
    //   2 : WriteComplete(long msgID, long error)
    //   3 : DeviceOnline(VARIANT_BOOL online)
    //   4 : TagsComplete()
    // ────────────────────────────────────────────────────────────────

    [ComImport]
    [Guid("5926AD89-5F53-4066-84E9-27ADADDDB5E5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ITagEvents
    {
        /// <summary>
        /// DataChange and WriteComplete share the same two-int shape, so one handler method
        /// signature fits both delegate types.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataChange([In] int msgID, [In] int error);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteComplete([In] int msgID, [In] int error);

        /// <summary>
        /// The flag arrives as a VARIANT_BOOL and is converted, so any nonzero value becomes true.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeviceOnline([In] bool online);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TagsComplete();
    }

    // ── Event handler delegates ──────────────────────────────────────────────

    [ComVisible(false)]
    public delegate void _ITagEvents_DataChangeEventHandler([In] int msgID, [In] int error);

    [ComVisible(false)]
    public delegate void _ITagEvents_WriteCompleteEventHandler([In] int msgID, [In] int error);

    [ComVisible(false)]
    public delegate void _ITagEvents_DeviceOnlineEventHandler([In] bool online);

    [ComVisible(false)]
    public delegate void _ITagEvents_TagsCompleteEventHandler();
}
