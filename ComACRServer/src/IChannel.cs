/*
 * Declares a managed view of an existing COM dual interface, so .NET code can call a COM object's
 * methods either through its vtable or by dispatch ID. Nothing here implements the interface. The
 * runtime builds a wrapper from the attributes, forwards each call to the COM object, and converts
 * strings to and from BSTRs and object values to and from VARIANTs. Callers get an instance by
 * casting a COM object that implements the IID below. Member order matters, because vtable slots
 * follow the order of declaration.
 */
using System;
using System.Runtime.InteropServices;

namespace ComACRServer
{
    /// <summary>
    /// ComImport with this Guid tells the runtime that the interface already exists in COM and that
    /// the Guid is its IID. The TypeLibType flags describe it as dual (vtable plus IDispatch) and
    /// non-extensible, so its member set is fixed.
    /// </summary>
    [ComImport, Guid("6C635423-8824-4852-B833-CACE08E8AD10"), ComConversionLoss, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible)]
    public interface IChannel
    {
        /// <summary>
        /// Late-bound IDispatch callers find members by these DispId values rather than by name, so
        /// changing a number breaks those callers even if vtable callers keep working.
        /// </summary>
        [DispId(97)]
        void AddAlarmEvent([In] int iAlarmEvent, [In] int iAlarmParm);

        [DispId(98)]
        void DeleteAlarmEvent([In] int iAlarmEvent, [In] int iAlarmParm);

        [DispId(99)]
        void Disconnect();

        [DispId(100)]
        void Connect([In] int nTransport, [In] int nIndex);

        /// <summary>
        /// The Struct return marshaling makes the result a VARIANT. It arrives as an object whose
        /// concrete type depends on what the COM side stored, so callers must check or cast it.
        /// </summary>
        [DispId(101)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetACRGroup([In, MarshalAs(UnmanagedType.BStr)] string bstrRequest);

        [DispId(102)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetACRCustom([In, MarshalAs(UnmanagedType.BStr)] string bstrRequest);

        [DispId(103)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

        /// <summary>
        /// Each Add method takes the same arguments as its Get counterpart but returns an int
        /// instead of a VARIANT.
        /// </summary>
        [DispId(104)]
        int AddACRGroup([In, MarshalAs(UnmanagedType.BStr)] string bstrRequest);

        [DispId(105)]
        int AddACRCustom([In, MarshalAs(UnmanagedType.BStr)] string bstrRequest);

        [DispId(106)]
        int AddACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

        [DispId(107)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetStatus([In] int nMsgid);

        [DispId(108)]
        void DelStatus([In] int nMsgid);

        /// <summary>
        /// The COM side writes nSize through a pointer, and the marshaler copies it back when the
        /// call returns, alongside the int result.
        /// </summary>
        [DispId(109)]
        int GetLocalAddr([In] int nProg, [In] int nType, out int nSize);

        [DispId(110)]
        int GetLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

        [DispId(111)]
        bool IsFlagSet([In] int nFlagGrp, [In] int nFlagNdx);

        [DispId(112)]
        bool TestConnect();

        /// <summary>
        /// The two string out values come back as BSTRs, and the marshaler converts them to managed
        /// strings and frees the native copies.
        /// </summary>
        [DispId(113)]
        bool GetParmInfo([In] int nParameter, out int nType, out int nCode, out int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrCatagory, [MarshalAs(UnmanagedType.BStr)] out string bstrDesc);

        [DispId(114)]
        void SetWatchdog([In] int nInterval, [In] int nRetries);

        [DispId(115)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

        [DispId(116)]
        int AddACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

        [DispId(117)]
        int GetParmType([In] int nParameter);

        [DispId(118)]
        int GetParmAddr([In] int nParameter);

        [DispId(119)]
        void GetFastStatusPeriod();

        [DispId(120)]
        void SetFastStatusPeriod(int nValue);

        [DispId(121)]
        void GetFastStatusEnable();

        [DispId(122)]
        void SetFastStatusEnable(bool newVal);

        /// <summary>
        /// StrArray crosses as a raw pointer with no marshaling, so the caller owns the memory it
        /// points to and must keep it valid for the call.
        /// </summary>
        [DispId(123)]
        void FastStatusSetup(int nNumofElements, IntPtr StrArray);

        [DispId(124)]
        int GetSingleAxisLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

        [DispId(127)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSingleAxisACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

        [DispId(131)]
        void InitSmartPLC();

        [DispId(132)]
        int ReadSmartPLC([MarshalAs(UnmanagedType.BStr)] out string pData);

        /// <summary>
        /// With ref and BStr marshaling, the string goes in as a BSTR, and whatever BSTR the COM
        /// side leaves there comes back in pbstrData.
        /// </summary>
        [DispId(133)]
        void WriteSmartPLC([In] int nBytes, [In, MarshalAs(UnmanagedType.BStr)] ref string pbstrData);

        [DispId(134)]
        void EthernetPing();

        [DispId(135)]
        void Reboot();

        [DispId(201)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Read();

        [DispId(202)]
        void Write([In, MarshalAs(UnmanagedType.BStr)] string send);

        [DispId(205)]
        int TalkTo([In] int nMode, [In] int nIndex);

        [DispId(302)]
        void DownloadOS([In] int nDevice, [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        [DispId(303)]
        int GetStatusDL(out int nTotal, out int nBytes);

        [DispId(304)]
        void StopDownload();

        [DispId(305)]
        void DownloadFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPrg, [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        [DispId(306)]
        void UploadFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPrg, [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        /// <summary>
        /// Each ref int passes the address of one int that the native side may read and overwrite.
        /// </summary>
        [DispId(308)]
        int DeviceIoControl([In] int dwloControlCode, [In, Out] ref int saBuffer);

        [DispId(309)]
        int DeviceIoControl2([In] int dwloControlCode, [In, Out] ref int saBuffer, [In, Out] ref int saBuffer2);

        [DispId(311)]
        void DownloadEPL([In] int nDevice, [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        [DispId(312)]
        void DownloadAriesEPLOS([In] int nDevice, [In] bool bAllEPLDrives, [In] int nAxis, [In, MarshalAs(UnmanagedType.BStr)] string bstrFile);

        [DispId(313)]
        int GetStatusDLEx(out int nTotal, out int nBytes, [MarshalAs(UnmanagedType.BStr)] out string bstrExtendedErrorMessage);

        [DispId(314)]
        void WriteDelay(int nValue);

        [DispId(315)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object FindACR([In] int nTransport);

        /// <summary>
        /// In COM interfaces a bool parameter marshals by default as VARIANT_BOOL, which uses -1
        /// for true and 0 for false.
        /// </summary>
        [DispId(431)]
        void SetFlag([In] int nBit, [In] bool bValue, [In] bool bFast);

        [DispId(432)]
        void SetParmFloat([In] int nPparm, [In] float fValue, [In] bool bFast);

        [DispId(433)]
        void SetParmLong([In] int nPparm, [In] int nValue, [In] bool bFast);

        [DispId(434)]
        void SetGlobal([In] int nCard, [In] int nGlobal, [In] double dValue, [In] bool bFast);

        /// <summary>
        /// targets crosses as a VARIANT; a managed array passed here is converted to a SAFEARRAY
        /// inside that VARIANT.
        /// </summary>
        [DispId(435)]
        void Move([In] int nMask, [In, MarshalAs(UnmanagedType.Struct)] object targets);

        [DispId(436)]
        void Arc([In] int nMask, [In, MarshalAs(UnmanagedType.Struct)] object targets);

        [DispId(438)]
        void Stop([In] bool bDecel);

        [DispId(439)]
        void SendRES([In] int nMask);

        [DispId(442)]
        void GetMoveCounter(out int nCounter, out int nIncrement);

        [DispId(443)]
        void SetMoveCounter([In] int nCounter, [In] int nIncrement);

        /// <summary>
        /// values is wrapped in a VARIANT the same way as the targets of Move.
        /// </summary>
        [DispId(444)]
        void SetACRMemory([In] int nType, [In] int nAddress, [In, MarshalAs(UnmanagedType.Struct)] object values);

        [DispId(445)]
        void SetACRMemoryMask([In] int nAddress, [In] int nNAND, [In] int nOR);

        [DispId(446)]
        void SetParmLongMask([In] int nPparm, [In] int nNAND, [In] int nOR);

        [DispId(447)]
        void SetFOV([In] int nMask, [In] float fValue);

        [DispId(448)]
        void SetROV([In] int nMask, [In] float fValue);

        [DispId(449)]
        void InitPerformance();

        [DispId(450)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetPerformance();

        /// <summary>
        /// moves also crosses as a VARIANT, so its element layout is whatever the COM side expects
        /// inside that VARIANT.
        /// </summary>
        [DispId(451)]
        void MoveBatch([In] int nType, [In, MarshalAs(UnmanagedType.Struct)] object moves);
    }
}
