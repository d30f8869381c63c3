/*
 * Declares the COM contract through which managed code drives a terminal object: connection
 * settings as properties, connection control, a watchdog, and text exchange through Read, Write
 * and TalkTo. The interface is ComImport with no InterfaceType attribute, so the runtime treats it
 * as dual. Early-bound calls go through vtable slots taken from declaration order. Late-bound
 * calls go through IDispatch by DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer
{
    // ────────────────────────────────────────────────────────────────
    // ITerminal.cs
    //
    // Dual interface declaring all ACR Terminal methods and properties.
    // GUID BB432D5C-D0A2-408D-B576-9B388F1DDD48
    //
    // IDL dispids:
    //   1 : bstrVersion [get]
    //   2 : nPort
    //   3 : nBPS
    //   4 : bstrIP
    //   5 : nBus
    //   6 : isOffline [get]
    //   8 : bOnConnectTest
    //   9 : nCard [get]
    //  10 : bstrUSBSerialNumber
    //  16 : nDataWaitRate
    //  99 : Disconnect()
    // 100 : Connect(nTransport, nIndex)
    // 103 : TestConnect()
    // 114 : SetWatchdog(nInterval, nRetries)
    // 201 : Read() → String
    // 202 : Write(bstrSend)
    // 205 : TalkTo(nMode, nIndex) → Long
    // ────────────────────────────────────────────────────────────────

    [ComImport]
    [Guid("BB432D5C-D0A2-408D-B576-9B388F1DDD48")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ITerminal
    {
        // ── Properties ───────────────────────────────────────────────

        [DispId(1)]
        string bstrVersion {
            // Only a getter is declared, so the version is read-only through this interface, and
            // the returned BSTR is converted to a managed string.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)] get;
        }

        /// <summary>
        /// Members must keep this order. In a dual interface each accessor and method takes the
        /// next vtable slot, so moving one shifts every later slot and early-bound calls would
        /// reach the wrong member.
        /// </summary>
        [DispId(2)]
        int nPort {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set;
        }

        [DispId(3)]
        int nBPS {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In] set;
        }

        [DispId(4)]
        string bstrIP {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
            [param: In, MarshalAs(UnmanagedType.BStr)] set;
        }

        [DispId(5)]
        int nBus {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [param: In] set;
        }

        /// <summary>
        /// No setter is declared, so the offline state can only be read here.
        /// </summary>
        [DispId(6)]
        bool isOffline {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get;
        }

        /// <summary>
        /// From here on the DispIds differ from IUtility's: 8, 9 and 10 here against 7, 8 and 9
        /// there. DispId values cannot be copied between the two interfaces.
        /// </summary>
        [DispId(8)]
        bool bOnConnectTest {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [param: In] set;
        }

        [DispId(9)]
        int nCard {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get;
        }

        [DispId(10)]
        string bstrUSBSerialNumber {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
            [return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
            [param: In, MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// DispId 16 leaves a gap after 10; late-bound callers rely on the number, not the
        /// position.
        /// </summary>
        [DispId(16)]
        int nDataWaitRate {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(16)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(16)] [param: In] set;
        }

        // ── Methods ──────────────────────────────────────────────────

        [DispId(99)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnect();

        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Connect([In] int nTransport, [In] int nIndex);

        /// <summary>
        /// In a COM interface bool is marshalled as VARIANT_BOOL, so any nonzero native value
        /// arrives as true.
        /// </summary>
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool TestConnect();

        [DispId(114)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetWatchdog([In] int nInterval, [In] int nRetries);

        /// <summary>
        /// The result comes back as a BSTR that the marshaller converts to a managed string and
        /// frees.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Read();

        [DispId(202)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Write([In, MarshalAs(UnmanagedType.BStr)] string send);

        [DispId(205)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int TalkTo([In] int nMode, [In] int nIndex);
    }
}
