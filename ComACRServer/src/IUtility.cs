/*
 * Declares the COM contract for a utility object. It shares the terminal's connection properties
 * and connection calls, and adds file transfer, operating-system and EPL downloads, status queries
 * and device I/O control calls. Like ITerminal it is dual, so vtable slots follow declaration
 * order and late-bound calls use the DispIds. The status getters and StopDownload are members
 * separate from the download calls, so status and stopping are reached through their own calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer
{
    // ────────────────────────────────────────────────────────────────
    // IUtility.cs
    //
    // Dual interface declaring all Utility methods and properties.
    // GUID 582D32A7-973F-4E04-8A91-B3D5A5076131
    //
    // IDL dispids:
    //   1 : bstrVersion [get]
    //   2 : nPort
    //   3 : nBPS
    //   4 : bstrIP
    //   5 : nBus
    //   6 : isOffline [get]
    //   7 : bOnConnectTest
    //   8 : nCard [get]
    //   9 : bstrUSBSerialNumber
    //  99 : Disconnect()
    // 100 : Connect(nTransport, nIndex)
    // 107 : TestConnect()
    // 110 : SetWatchdog(nInterval, nRetries)
    // 302 : DownloadOS(nDevice, bstrFile)
    // 303 : GetStatusDL(out nTotal, out nBytes) → Long
    // 304 : StopDownload()
    // 305 : DownloadFile(bstrPrg, bstrFile)
    // 306 : UploadFile(bstrPrg, bstrFile)
    // 308 : DeviceIoControl(dwloControlCode, ref saBuffer) → Long
    // 309 : DeviceIoControl2(dwloControlCode, ref saBuffer, ref saBuffer2) → Long
    // 311 : DownloadEPL(nDevice, bstrFile)
    // 312 : DownloadAriesEPLOS(nDevice, bAllEPLDrives, nAxis, bstrFile)
    // 313 : GetStatusDLEx(out nTotal, out nBytes, out bstrExtendedErrorMessage) → Long
    // 314 : WriteDelay(nValue)
    // 315 : FindACR(nTransport) → Variant
    // ────────────────────────────────────────────────────────────────

    [ComImport]
    [Guid("582D32A7-973F-4E04-8A91-B3D5A5076131")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IUtility
    {
        // ── Properties ───────────────────────────────────────────────

        [DispId(1)]
        string bstrVersion {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)] get;
        }

        /// <summary>
        /// Declaration order fixes the vtable layout; inserting or reordering members would shift
        /// every later slot for early-bound callers.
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

        [DispId(6)]
        bool isOffline {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get;
        }

        /// <summary>
        /// This is DispId 7, not 8 as on ITerminal. From this property on the numbering of the two
        /// interfaces diverges, and it does so again for TestConnect (107 against 103) and
        /// SetWatchdog (110 against 114).
        /// </summary>
        [DispId(7)]
        bool bOnConnectTest {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set;
        }

        [DispId(8)]
        int nCard {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get;
        }

        [DispId(9)]
        string bstrUSBSerialNumber {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
            [return: MarshalAs(UnmanagedType.BStr)] get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
            [param: In, MarshalAs(UnmanagedType.BStr)] set;
        }

        // ── Methods — base utility ────────────────────────────────────

        [DispId(99)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnect();

        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Connect([In] int nTransport, [In] int nIndex);

        /// <summary>
        /// The bool result is marshalled as VARIANT_BOOL, so any nonzero native value becomes true.
        /// </summary>
        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool TestConnect();

        [DispId(110)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetWatchdog([In] int nInterval, [In] int nRetries);

        // ── Methods — flash/download ──────────────────────────────────

        [DispId(302)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DownloadOS([In] int nDevice, [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        /// <summary>
        /// Both counts are out parameters filled by the callee, so the caller supplies no initial
        /// values; the int return value is separate from them.
        /// </summary>
        [DispId(303)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetStatusDL(out int nTotal, out int nBytes);

        [DispId(304)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void StopDownload();

        [DispId(305)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DownloadFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPrg,
                          [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        [DispId(306)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UploadFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPrg,
                        [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        /// <summary>
        /// saBuffer is a single int passed by reference in both directions: the callee reads the
        /// caller's value and may overwrite it before returning.
        /// </summary>
        [DispId(308)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int DeviceIoControl([In] int dwloControlCode,
                            [In, Out] ref int saBuffer);

        /// <summary>
        /// Works like DeviceIoControl with a second in-out int, so the call can change both of the
        /// caller's variables.
        /// </summary>
        [DispId(309)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int DeviceIoControl2([In] int dwloControlCode,
                             [In, Out] ref int saBuffer,
                             [In, Out] ref int saBuffer2);

        [DispId(311)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DownloadEPL([In] int nDevice,
                         [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        /// <summary>
        /// Takes four arguments in this order: device, a flag, an axis number and the file path as
        /// a BSTR. Positional late-bound calls must keep that order.
        /// </summary>
        [DispId(312)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DownloadAriesEPLOS([In] int nDevice,
                                [In] bool bAllEPLDrives,
                                [In] int nAxis,
                                [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        /// <summary>
        /// Adds a third out value to the shape of GetStatusDL: a BSTR that the marshaller turns
        /// into a managed string and frees after the call.
        /// </summary>
        [DispId(313)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetStatusDLEx(out int nTotal,
                          out int nBytes,
                          [MarshalAs(UnmanagedType.BStr)] out string bstrExtendedErrorMessage);

        /// <summary>
        /// Takes a plain int by value, which marshals the same as the [In] ints elsewhere.
        /// </summary>
        [DispId(314)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteDelay(int nValue);

        /// <summary>
        /// UnmanagedType.Struct on an object return means a VARIANT, so the managed result can be
        /// any type the VARIANT holds, or null for VT_EMPTY. Callers must check its runtime type
        /// before casting.
        /// </summary>
        [DispId(315)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object FindACR([In] int nTransport);
    }
}
