/*
 * Declares a second COM dual interface, with its own IID, whose methods connect over Ethernet or
 * serial and then read, write and delete tags. Tags are addressed either by a name string or by an
 * int. GetHandle takes a name and returns an int, the same type the hSymbol parameters of the
 * H-suffixed methods take. Typed reads and writes for int, float and string sit beside generic
 * ones that pass VARIANTs. As with any ComImport interface, member order must match the unmanaged
 * vtable.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer {
  [ComImport]
  [Guid("E9A53C42-A780-4083-8A36-73EC68247067")]
  [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
  public interface ITag {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(601)]
    void ConnectEthernet([In] [MarshalAs(UnmanagedType.BStr)] string bstrIPAddr, [In] bool bSmartPLC);

    /// <summary>
    /// The three bools cross as VARIANT_BOOL, while lPort and lBaud pass by value as 32-bit ints.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(602)]
    void ConnectSerial([In] int lPort, [In] bool bUSB, [In] bool bSmartPLC, [In] int lBaud);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(603)]
    int GetHandle([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag);

    /// <summary>
    /// bSubsrcibe is passed by reference in both directions, so the caller's variable may hold a
    /// different value after the call. The result is a VARIANT returned as a boxed object, or null
    /// when empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(604)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object ReadTag([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(605)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object ReadH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

    /// <summary>
    /// pVal is a VARIANT passed by reference and marked In. The caller must box a value the
    /// marshaler can convert to a VARIANT, such as int, float or string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(606)]
    void WriteTag([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [MarshalAs(UnmanagedType.Struct)] ref object pVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(607)]
    void WriteH([In] int hSymbol, [In] [MarshalAs(UnmanagedType.Struct)] ref object pVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(608)]
    void DeleteTag([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(609)]
    void DeleteH([In] int hSymbol);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(610)]
    void DisconnectTag();

    /// <summary>
    /// The value is returned already typed as int, so no VARIANT unboxing or cast is needed. The
    /// float and string reads below follow the same pattern with the same in/out flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(611)]
    int ReadLong([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(612)]
    int ReadLongH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(613)]
    float ReadReal([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(614)]
    float ReadRealH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(615)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ReadString([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(616)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ReadStringH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(617)]
    void WriteLong([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] int newVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(618)]
    void WriteLongH([In] int hSymbol, [In] int newVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(619)]
    void WriteReal([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] float newVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(620)]
    void WriteRealH([In] int hSymbol, [In] float newVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(621)]
    void WriteString([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [MarshalAs(UnmanagedType.BStr)] string newVal);

    /// <summary>
    /// newVal is converted to a BSTR for the call, and a null managed string crosses as a null
    /// BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(622)]
    void WriteStringH([In] int hSymbol, [In] [MarshalAs(UnmanagedType.BStr)] string newVal);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(623)]
    void RefreshStatus();

    /// <summary>
    /// The path crosses as a BSTR and the flag as VARIANT_BOOL, matching the parameter shape of
    /// ConnectEthernet.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(624)]
    void SetSymbolPath([In] [MarshalAs(UnmanagedType.BStr)] string bstrPath, [In] bool bSmartPLC);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(625)]
    void TagsAcknowledged();
  }
}
