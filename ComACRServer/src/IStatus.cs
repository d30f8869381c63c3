/*
 * Declares the managed view of an unmanaged COM dual interface, identified by the Guid below,
 * through which .NET code reads and sets connection properties and calls request, status,
 * parameter and memory methods. Because of ComImport, no managed class implements it. A runtime
 * callable wrapper forwards each call to the COM object, either through its vtable or through
 * IDispatch using each member's DispId. Strings cross as BSTRs and object results as VARIANTs, so
 * callers receive boxed values whose runtime type the unmanaged side decides.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer {
  /// <summary>
  /// The Guid must equal the unmanaged interface's IID, because the wrapper queries the COM object
  /// for this interface by that value. Member declaration order must match the vtable slot order,
  /// so reordering, inserting or removing members sends vtable calls to the wrong method.
  /// ComConversionLoss marks that some type library information was lost when this managed form was
  /// produced.
  /// </summary>
  [ComImport]
  [ComConversionLoss]
  [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
  [Guid("F34D6531-433C-498C-B559-62079C3E9AD3")]
  public interface IStatus {
    /// <summary>
    /// This property is read-only: no setter is declared, so assigning it does not compile. The
    /// getter returns the BSTR converted to a managed string.
    /// </summary>
    [DispId(1)]
    string bstrVersion {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(1)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }
    [DispId(2)]
    int nPort {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(2)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(2)]
      [param: In]
      set;
    }
    [DispId(3)]
    int nBPS {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(3)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(3)]
      [param: In]
      set;
    }
    [DispId(4)]
    string bstrIP {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(4)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(4)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }
    [DispId(5)]
    int nBus {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(5)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(5)]
      [param: In]
      set;
    }
    /// <summary>
    /// This property is read-only. The bool crosses the COM boundary as VARIANT_BOOL, the default
    /// for bool members of COM interfaces.
    /// </summary>
    [DispId(6)]
    bool isOffline {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(6)]
      get;
    }
    [DispId(7)]
    int nStatusWaitRate {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(7)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(7)]
      [param: In]
      set;
    }
    [DispId(8)]
    bool bOnConnectTest {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(8)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(8)]
      [param: In]
      set;
    }
    [DispId(9)]
    int nCard {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(9)]
      get;
    }
    [DispId(10)]
    string bstrUSBSerialNumber {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(10)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(10)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }

    /// <summary>
    /// No PreserveSig is declared, so a failing HRESULT from this or any other member is thrown as
    /// an exception by the wrapper instead of being returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(99)]
    void Disconnect();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(100)]
    void Connect([In] int nTransport, [In] int nIndex);

    /// <summary>
    /// The VARIANT result arrives as a boxed object, so callers must check or cast its runtime
    /// type. An empty VARIANT comes back as null.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(101)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetACRGroup([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(102)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetACRCustom([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(103)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(104)]
    int AddACRGroup([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(105)]
    int AddACRCustom([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(106)]
    int AddACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(107)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetStatus([In] int nMsgid);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(108)]
    void DelStatus([In] int nMsgid);

    /// <summary>
    /// The callee writes nSize through a pointer. After a successful return it holds the callee's
    /// value, alongside the int result.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(109)]
    int GetLocalAddr([In] int nProg, [In] int nType, out int nSize);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(110)]
    int GetLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(111)]
    bool IsFlagSet([In] int nFlagGrp, [In] int nFlagNdx);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(112)]
    bool TestConnect();

    /// <summary>
    /// Five values come back through out parameters, and two of them are BSTRs converted to managed
    /// strings. The bool result is separate from the HRESULT, which becomes an exception on
    /// failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(113)]
    bool GetParmInfo([In] int nParameter, out int nType, out int nCode, out int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrCatagory, [MarshalAs(UnmanagedType.BStr)] out string bstrDesc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(114)]
    void SetWatchdog([In] int nInterval, [In] int nRetries);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(115)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(116)]
    int AddACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(117)]
    int GetParmType([In] int nParameter);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(118)]
    int GetParmAddr([In] int nParameter);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(119)]
    void GetFastStatusPeriod();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(120)]
    void SetFastStatusPeriod(int nValue);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(121)]
    void GetFastStatusEnable();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(122)]
    void SetFastStatusEnable(bool newVal);

    /// <summary>
    /// StrArray is an IntPtr passed through without any marshaling. The caller must allocate and
    /// lay out that unmanaged memory itself and keep it valid for the whole call. nNumofElements is
    /// not checked against it on the managed side.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(123)]
    void FastStatusSetup(int nNumofElements, IntPtr StrArray);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(124)]
    int GetSingleAxisLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

    /// <summary>
    /// The getter and setter share DispId 125 and occupy adjacent vtable slots, so both must stay
    /// in this position.
    /// </summary>
    [DispId(125)]
    int PollRate {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(125)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(125)]
      [param: In]
      set;
    }
    /// <summary>
    /// This property is read-only, like bstrVersion, isOffline and nCard. Only a getter is
    /// declared, so it has a single vtable slot.
    /// </summary>
    [DispId(126)]
    int DeltaT {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(126)]
      get;
    }

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(127)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetSingleAxisACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

    [DispId(128)]
    int MinPollRate {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(128)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(128)]
      [param: In]
      set;
    }
  }
}
