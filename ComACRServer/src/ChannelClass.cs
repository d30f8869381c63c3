/*
 * Wraps a COM coclass so managed code can drive a controller channel: constructing ChannelClass
 * activates the COM object named by the Guid attribute, and every member, being extern with
 * InternalCall, forwards to that object and has no managed body. Members fall into connection and
 * status polling, text terminal I/O, motion control, file and firmware transfer, and named-tag
 * access. Many operations appear twice, once as a public virtual method and once as an explicit
 * IStatus, ITerminal, IContrl or IUtility implementation, so a caller holding any of those
 * references gets the same signature. Events are raised through the two source interfaces listed
 * in ComSourceInterfaces, whose names are separated by null characters and closed by a double
 * null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ComACRServer
{
   	[ComImport]
	[Guid("84C0EECF-DA49-4D29-8208-CA04AAF519CA")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("ComACRServer._IChannelEvents\0ComACRServer._ITagEvents\0\0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComConversionLoss]
	public partial class ChannelClass : IChannel, Channel, _IChannelEvents_Event, IStatus, ITerminal, IContrl, IUtility, ITag, _ITagEvents_Event
	{
		/// <summary>
		/// DispIds 97 to 135 hold the alarm, connection and status members. Late-bound IDispatch
		/// callers find each member by its DispId, so renumbering one breaks them even though
		/// early-bound callers keep working. No member here uses PreserveSig, so a failing HRESULT
		/// from the COM object reaches the caller as an exception rather than a return code.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(97)]
		public virtual extern void AddAlarmEvent([In] int iAlarmEvent, [In] int iAlarmParm);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(98)]
		public virtual extern void DeleteAlarmEvent([In] int iAlarmEvent, [In] int iAlarmParm);

		/// <summary>
		/// This public method and the explicit IStatus, ITerminal, IContrl and IUtility Disconnect
		/// members below have the same signature. Which one runs depends on the reference type the
		/// caller holds, but each forwards to the same COM object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(99)]
		public virtual extern void Disconnect();

		/// <summary>
		/// nTransport and nIndex are passed as plain 32-bit integers. The code gives them no
		/// meaning or range, so which values are valid is decided by the COM object, and a rejected
		/// value surfaces as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(100)]
		public virtual extern void Connect([In] int nTransport, [In] int nIndex);

		/// <summary>
		/// The request goes out as a BSTR and the result comes back as a VARIANT marshaled to
		/// object. Callers must inspect or cast it, because its runtime type, such as a scalar or
		/// an array, is set by the COM object and not by this signature.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(101)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetACRGroup([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		/// <summary>
		/// Has the same marshaling as GetACRGroup: a BSTR request in and an untyped VARIANT out, so
		/// the same casting rules apply to the result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(102)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetACRCustom([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		/// <summary>
		/// Unlike GetACRGroup, this takes a numeric type, address and count instead of a request
		/// string. The reply is still an untyped VARIANT, and the caller has to check its element
		/// type before using it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(103)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

		/// <summary>
		/// Takes the same BSTR request as GetACRGroup but returns an int instead of a VARIANT. The
		/// code gives that int no meaning, so treat it only as what the COM object documents.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(104)]
		public virtual extern int AddACRGroup([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(105)]
		public virtual extern int AddACRCustom([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(106)]
		public virtual extern int AddACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

		/// <summary>
		/// Takes the int nMsgid and returns a VARIANT. DelStatus below takes an int of the same
		/// name, and that shared parameter is the only link between the two visible in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(107)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetStatus([In] int nMsgid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(108)]
		public virtual extern void DelStatus([In] int nMsgid);

		/// <summary>
		/// Returns one int and fills nSize through an out parameter. The marshaler assigns nSize
		/// after the call returns, so callers need not initialize it, and if the call throws,
		/// nothing useful is in it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(109)]
		public virtual extern int GetLocalAddr([In] int nProg, [In] int nType, out int nSize);

		/// <summary>
		/// Has the same shape as GetLocalAddr plus an nArray index. The int result and nSize both
		/// come from one COM call, so they describe the same lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(110)]
		public virtual extern int GetLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

		/// <summary>
		/// The bool return has no MarshalAs, so the COM interop default for bool, VARIANT_BOOL, is
		/// converted to a managed true or false.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(111)]
		public virtual extern bool IsFlagSet([In] int nFlagGrp, [In] int nFlagNdx);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(112)]
		public virtual extern bool TestConnect();

		/// <summary>
		/// Fills five out parameters in one call, two of them BSTRs that become managed strings.
		/// Read them together with the bool result, because a later call may report different
		/// values.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(113)]
		public virtual extern bool GetParmInfo([In] int nParameter, out int nType, out int nCode, out int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrCatagory, [MarshalAs(UnmanagedType.BStr)] out string bstrDesc);

		/// <summary>
		/// Both values go by value as 32-bit integers. The same call is reachable through IStatus,
		/// ITerminal, IContrl and IUtility below with an identical signature.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(114)]
		public virtual extern void SetWatchdog([In] int nInterval, [In] int nRetries);

		/// <summary>
		/// Has the same VARIANT return as GetACRGroup but is addressed by three integers instead of
		/// a request string. AddACRGroupRaw below takes the same integer triple and returns an int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(115)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(116)]
		public virtual extern int AddACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

		/// <summary>
		/// GetParmType and GetParmAddr below take the same nParameter int as GetParmInfo, but each
		/// returns a single int instead of filling out parameters.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(117)]
		public virtual extern int GetParmType([In] int nParameter);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(118)]
		public virtual extern int GetParmAddr([In] int nParameter);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(119)]
		public virtual extern void GetFastStatusPeriod();

		/// <summary>
		/// nValue carries no In attribute, unlike most parameters here. For a by-value int the
		/// marshaling direction is in either way, so behaviour is the same.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(120)]
		public virtual extern void SetFastStatusPeriod(int nValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(121)]
		public virtual extern void GetFastStatusEnable();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(122)]
		public virtual extern void SetFastStatusEnable(bool newVal);

		/// <summary>
		/// StrArray is a raw IntPtr passed through unchanged. The marshaler neither copies nor
		/// frees what it points to, so the caller keeps that memory valid for the call and releases
		/// it afterwards. nNumofElements is the only count the object receives with it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(123)]
		public virtual extern void FastStatusSetup(int nNumofElements, IntPtr StrArray);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(124)]
		public virtual extern int GetSingleAxisLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

		/// <summary>
		/// Has the same parameter triple and VARIANT return as GetACRMemory, so callers handle the
		/// result the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(127)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetSingleAxisACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(131)]
		public virtual extern void InitSmartPLC();

		/// <summary>
		/// Returns an int and fills pData as an out BSTR, which becomes a managed string after the
		/// call. The marshaler sets pData, so its prior value is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(132)]
		public virtual extern int ReadSmartPLC([MarshalAs(UnmanagedType.BStr)] out string pData);

		/// <summary>
		/// pbstrData is passed by reference but marked In only, so the string is marshaled to the
		/// COM side and the caller's variable is not refreshed after the call. nBytes goes
		/// separately as a plain int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(133)]
		public virtual extern void WriteSmartPLC([In] int nBytes, [In] [MarshalAs(UnmanagedType.BStr)] ref string pbstrData);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(134)]
		public virtual extern void EthernetPing();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(135)]
		public virtual extern void Reboot();

		/// <summary>
		/// DispIds 201 to 205 hold the text terminal calls. Read returns a BSTR converted to a
		/// managed string, and ITerminal.Read below has the same shape.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(201)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string Read();

		/// <summary>
		/// send is converted to a BSTR for the call. Read and Write are separate COM calls, so any
		/// pairing of a command with its reply is up to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(202)]
		public virtual extern void Write([In] [MarshalAs(UnmanagedType.BStr)] string send);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(205)]
		public virtual extern int TalkTo([In] int nMode, [In] int nIndex);

		/// <summary>
		/// DispIds 302 to 315 hold the transfer and utility calls. File names travel as BSTRs, and
		/// the int device selector goes by value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(302)]
		public virtual extern void DownloadOS([In] int nDevice, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		/// <summary>
		/// Returns an int and fills nTotal and nBytes in the same call. GetStatusDLEx below adds a
		/// BSTR message to these same outputs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(303)]
		public virtual extern int GetStatusDL(out int nTotal, out int nBytes);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(304)]
		public virtual extern void StopDownload();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(305)]
		public virtual extern void DownloadFile([In] [MarshalAs(UnmanagedType.BStr)] string bstrPrg, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(306)]
		public virtual extern void UploadFile([In] [MarshalAs(UnmanagedType.BStr)] string bstrPrg, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		/// <summary>
		/// saBuffer is a single int passed by reference with In and Out, so the object may read it
		/// and overwrite it, and the caller sees the new value after the call returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(308)]
		public virtual extern int DeviceIoControl([In] int dwloControlCode, [In] [Out] ref int saBuffer);

		/// <summary>
		/// Works like DeviceIoControl with a second in/out int. Both values are copied back after
		/// the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(309)]
		public virtual extern int DeviceIoControl2([In] int dwloControlCode, [In] [Out] ref int saBuffer, [In] [Out] ref int saBuffer2);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(311)]
		public virtual extern void DownloadEPL([In] int nDevice, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		/// <summary>
		/// Takes a bool bAllEPLDrives and an int nAxis together. The code does not say which
		/// applies when both are given, so that is decided by the COM object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(312)]
		public virtual extern void DownloadAriesEPLOS([In] int nDevice, [In] bool bAllEPLDrives, [In] int nAxis, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		/// <summary>
		/// Has the same outputs as GetStatusDL plus an out BSTR for an extended message. All three
		/// outputs and the int result come from one call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(313)]
		public virtual extern int GetStatusDLEx(out int nTotal, out int nBytes, [MarshalAs(UnmanagedType.BStr)] out string bstrExtendedErrorMessage);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(314)]
		public virtual extern void WriteDelay(int nValue);

		/// <summary>
		/// Returns a VARIANT for the given transport, so the caller must check its runtime type
		/// before using it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(315)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object FindACR([In] int nTransport);

		/// <summary>
		/// DispIds 431 to 451 hold the motion and write calls. Several setters here take a trailing
		/// bFast bool passed by value alongside the target value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(431)]
		public virtual extern void SetFlag([In] int nBit, [In] bool bValue, [In] bool bFast);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(432)]
		public virtual extern void SetParmFloat([In] int nPparm, [In] float fValue, [In] bool bFast);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(433)]
		public virtual extern void SetParmLong([In] int nPparm, [In] int nValue, [In] bool bFast);

		/// <summary>
		/// This is the only member in the class that takes a double. The other numeric setters use
		/// float or int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(434)]
		public virtual extern void SetGlobal([In] int nCard, [In] int nGlobal, [In] double dValue, [In] bool bFast);

		/// <summary>
		/// targets is marshaled as a VARIANT, so a managed array boxed in object is converted to a
		/// SAFEARRAY and a scalar to its VARIANT form. nMask goes alongside as a plain int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(435)]
		public virtual extern void Move([In] int nMask, [In] [MarshalAs(UnmanagedType.Struct)] object targets);

		/// <summary>
		/// Uses the same mask and VARIANT-targets marshaling as Move.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(436)]
		public virtual extern void Arc([In] int nMask, [In] [MarshalAs(UnmanagedType.Struct)] object targets);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(438)]
		public virtual extern void Stop([In] bool bDecel);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(439)]
		public virtual extern void SendRES([In] int nMask);

		/// <summary>
		/// Both values come back through out parameters in one call. IContrl also exposes
		/// nMoveCounter as a property, and nothing in this class ties the two together.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(442)]
		public virtual extern void GetMoveCounter(out int nCounter, out int nIncrement);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(443)]
		public virtual extern void SetMoveCounter([In] int nCounter, [In] int nIncrement);

		/// <summary>
		/// values is converted to a VARIANT like the targets argument of Move, so an array arrives
		/// on the COM side as a SAFEARRAY.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(444)]
		public virtual extern void SetACRMemory([In] int nType, [In] int nAddress, [In] [MarshalAs(UnmanagedType.Struct)] object values);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(445)]
		public virtual extern void SetACRMemoryMask([In] int nAddress, [In] int nNAND, [In] int nOR);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(446)]
		public virtual extern void SetParmLongMask([In] int nPparm, [In] int nNAND, [In] int nOR);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(447)]
		public virtual extern void SetFOV([In] int nMask, [In] float fValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(448)]
		public virtual extern void SetROV([In] int nMask, [In] float fValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(449)]
		public virtual extern void InitPerformance();

		/// <summary>
		/// Returns an untyped VARIANT. InitPerformance is a separate call with no parameters or
		/// result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(450)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetPerformance();

		/// <summary>
		/// moves is passed as a VARIANT, while nType is sent separately as a plain int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(451)]
		public virtual extern void MoveBatch([In] int nType, [In] [MarshalAs(UnmanagedType.Struct)] object moves);

		/// <summary>
		/// From here on, properties exist only as explicit interface implementations, so a
		/// ChannelClass reference cannot reach them without a cast to IStatus, ITerminal, IContrl
		/// or IUtility. Each interface declares its own copy of the shared connection properties.
		/// </summary>
		extern string IStatus.bstrVersion
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// The setter parameter carries In, which matches the by-value default. Get and set are
		/// separate COM calls, so reading right after writing returns whatever the object now
		/// reports.
		/// </summary>
		extern int IStatus.nPort
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IStatus.nBPS
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// Both accessors marshal the value as a BSTR, so each assignment converts the managed
		/// string for the call.
		/// </summary>
		extern string IStatus.bstrIP
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern int IStatus.nBus
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// isOffline is read-only on IStatus and on each interface that repeats it.
		/// </summary>
		extern bool IStatus.isOffline
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// IStatus has nStatusWaitRate, while ITerminal has nDataWaitRate. They are distinct
		/// members and nothing in this class links them.
		/// </summary>
		extern int IStatus.nStatusWaitRate
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IStatus.bOnConnectTest
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// nCard has only a getter here and on ITerminal and IUtility.
		/// </summary>
		extern int IStatus.nCard
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IStatus.bstrUSBSerialNumber
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// The explicit implementations from here repeat the public methods above with identical
		/// marshaling. A caller holding an IStatus reference reaches these, not the public virtual
		/// ones.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.Disconnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.Connect([In] int nTransport, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IStatus.GetACRGroup([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IStatus.GetACRCustom([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IStatus.GetACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.AddACRGroup([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.AddACRCustom([In] [MarshalAs(UnmanagedType.BStr)] string bstrRequest);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.AddACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IStatus.GetStatus([In] int nMsgid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.DelStatus([In] int nMsgid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.GetLocalAddr([In] int nProg, [In] int nType, out int nSize);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.GetLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IStatus.IsFlagSet([In] int nFlagGrp, [In] int nFlagNdx);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IStatus.TestConnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IStatus.GetParmInfo([In] int nParameter, out int nType, out int nCode, out int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrCatagory, [MarshalAs(UnmanagedType.BStr)] out string bstrDesc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.SetWatchdog([In] int nInterval, [In] int nRetries);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IStatus.GetACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.AddACRGroupRaw([In] int nType, [In] int nCode, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.GetParmType([In] int nParameter);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.GetParmAddr([In] int nParameter);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.GetFastStatusPeriod();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.SetFastStatusPeriod(int nValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.GetFastStatusEnable();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.SetFastStatusEnable(bool newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IStatus.FastStatusSetup(int nNumofElements, IntPtr StrArray);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IStatus.GetSingleAxisLocalArrayAddr([In] int nProg, [In] int nType, [In] int nArray, out int nSize);

		/// <summary>
		/// PollRate, DeltaT and MinPollRate exist only on IStatus, and DeltaT has no setter.
		/// </summary>
		extern int IStatus.PollRate
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IStatus.DeltaT
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IStatus.GetSingleAxisACRMemory([In] int nType, [In] int nAddress, [In] int nCount);

		extern int IStatus.MinPollRate
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// ITerminal repeats the connection properties for terminal callers and adds nDataWaitRate.
		/// Its methods are limited to connecting, testing, watchdog setup and text I/O.
		/// </summary>
		extern string ITerminal.bstrVersion
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int ITerminal.nPort
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int ITerminal.nBPS
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern string ITerminal.bstrIP
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern int ITerminal.nBus
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool ITerminal.isOffline
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool ITerminal.bOnConnectTest
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int ITerminal.nCard
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string ITerminal.bstrUSBSerialNumber
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern int ITerminal.nDataWaitRate
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ITerminal.Disconnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ITerminal.Connect([In] int nTransport, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool ITerminal.TestConnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ITerminal.SetWatchdog([In] int nInterval, [In] int nRetries);

		/// <summary>
		/// Uses the same BSTR return marshaling as the public Read, so the managed string is
		/// created after the call returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		extern string ITerminal.Read();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void ITerminal.Write([In] [MarshalAs(UnmanagedType.BStr)] string send);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int ITerminal.TalkTo([In] int nMode, [In] int nIndex);

		/// <summary>
		/// IContrl declares the shared connection properties without nCard and bstrUSBSerialNumber,
		/// and adds move and arc settings. Each get or set is its own COM call.
		/// </summary>
		extern string IContrl.bstrVersion
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IContrl.nPort
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IContrl.nBPS
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern string IContrl.bstrIP
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern int IContrl.nBus
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IContrl.isOffline
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IContrl.bOnConnectTest
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IContrl.nMoveProfile
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// The move speed and acceleration properties are floats, which matches the float argument
		/// of SetFOV and SetROV rather than the double of SetGlobal.
		/// </summary>
		extern float IContrl.fMoveVEL
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern float IContrl.fMoveFVEL
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern float IContrl.fMoveACC
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IContrl.nMoveMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IContrl.bMoveAbsolute
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// nMoveCounter is exposed both as this property and through GetMoveCounter and
		/// SetMoveCounter, which also carry an increment. Which one reflects the other is decided
		/// by the COM object.
		/// </summary>
		extern int IContrl.nMoveCounter
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IContrl.nArcMode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IContrl.bArcAbsolute
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IContrl.bArcCCW
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// The IContrl methods from here repeat the public motion members with identical
		/// marshaling, so VARIANT arguments such as targets and values convert the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.Disconnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.Connect([In] int nTransport, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetFlag([In] int nBit, [In] bool bValue, [In] bool bFast);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetParmFloat([In] int nPparm, [In] float fValue, [In] bool bFast);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetParmLong([In] int nPparm, [In] int nValue, [In] bool bFast);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetGlobal([In] int nCard, [In] int nGlobal, [In] double dValue, [In] bool bFast);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.Move([In] int nMask, [In] [MarshalAs(UnmanagedType.Struct)] object targets);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.Arc([In] int nMask, [In] [MarshalAs(UnmanagedType.Struct)] object targets);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.Stop([In] bool bDecel);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SendRES([In] int nMask);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IContrl.TestConnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetWatchdog([In] int nInterval, [In] int nRetries);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.GetMoveCounter(out int nCounter, out int nIncrement);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetMoveCounter([In] int nCounter, [In] int nIncrement);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetACRMemory([In] int nType, [In] int nAddress, [In] [MarshalAs(UnmanagedType.Struct)] object values);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetACRMemoryMask([In] int nAddress, [In] int nNAND, [In] int nOR);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetParmLongMask([In] int nPparm, [In] int nNAND, [In] int nOR);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetFOV([In] int nMask, [In] float fValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.SetROV([In] int nMask, [In] float fValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.InitPerformance();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IContrl.GetPerformance();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IContrl.MoveBatch([In] int nType, [In] [MarshalAs(UnmanagedType.Struct)] object moves);

		/// <summary>
		/// IUtility repeats the connection properties, including nCard and bstrUSBSerialNumber. Its
		/// methods cover transfers, device control and FindACR.
		/// </summary>
		extern string IUtility.bstrVersion
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		extern int IUtility.nPort
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IUtility.nBPS
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern string IUtility.bstrIP
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		extern int IUtility.nBus
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern bool IUtility.isOffline
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern bool IUtility.bOnConnectTest
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		extern int IUtility.nCard
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		extern string IUtility.bstrUSBSerialNumber
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.Disconnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.Connect([In] int nTransport, [In] int nIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IUtility.TestConnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.SetWatchdog([In] int nInterval, [In] int nRetries);

		/// <summary>
		/// These IUtility transfer methods have the same BSTR file marshaling as the public
		/// versions above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.DownloadOS([In] int nDevice, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IUtility.GetStatusDL(out int nTotal, out int nBytes);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.StopDownload();

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.DownloadFile([In] [MarshalAs(UnmanagedType.BStr)] string bstrPrg, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.UploadFile([In] [MarshalAs(UnmanagedType.BStr)] string bstrPrg, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IUtility.DeviceIoControl([In] int dwloControlCode, [In] [Out] ref int saBuffer);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IUtility.DeviceIoControl2([In] int dwloControlCode, [In] [Out] ref int saBuffer, [In] [Out] ref int saBuffer2);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.DownloadEPL([In] int nDevice, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.DownloadAriesEPLOS([In] int nDevice, [In] bool bAllEPLDrives, [In] int nAxis, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern int IUtility.GetStatusDLEx(out int nTotal, out int nBytes, [MarshalAs(UnmanagedType.BStr)] out string bstrExtendedErrorMessage);

		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IUtility.WriteDelay(int nValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		extern object IUtility.FindACR([In] int nTransport);

		/// <summary>
		/// The public methods from here carry no DispId attribute, unlike the channel members
		/// above. ConnectEthernet takes the address as a BSTR plus a bSmartPLC flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ConnectEthernet([In] [MarshalAs(UnmanagedType.BStr)] string bstrIPAddr, [In] bool bSmartPLC);

		/// <summary>
		/// Takes the port, a USB flag, the same bSmartPLC flag and a baud rate as separate by-value
		/// arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ConnectSerial([In] int lPort, [In] bool bUSB, [In] bool bSmartPLC, [In] int lBaud);

		/// <summary>
		/// Each tag operation comes in two forms: one takes the tag name as a BSTR, and the
		/// H-suffixed one takes an int hSymbol instead. GetHandle is the only member here that maps
		/// a name to an int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int GetHandle([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag);

		/// <summary>
		/// bSubsrcibe is a ref bool with In and Out, so the caller's value is sent and the value
		/// the object leaves is copied back afterwards. The result is an untyped VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object ReadTag([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

		/// <summary>
		/// Handle form of ReadTag: same VARIANT result and same in/out bSubsrcibe, but the tag is
		/// given as hSymbol.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object ReadH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

		/// <summary>
		/// pVal is passed by reference as a VARIANT but marked In only, so the value goes to the
		/// object and changes are not copied back to the caller's variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteTag([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [MarshalAs(UnmanagedType.Struct)] ref object pVal);

		/// <summary>
		/// Handle form of WriteTag, with the same In-only VARIANT reference for pVal.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteH([In] int hSymbol, [In] [MarshalAs(UnmanagedType.Struct)] ref object pVal);

		/// <summary>
		/// DeleteTag takes the name and DeleteH takes the handle, so a caller can remove a tag
		/// either way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void DeleteTag([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void DeleteH([In] int hSymbol);

		/// <summary>
		/// Takes no arguments and returns nothing. Any failure arrives only as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void DisconnectTag();

		/// <summary>
		/// Typed reads return int, float or string directly, so callers skip unboxing a VARIANT.
		/// Each keeps the in/out bSubsrcibe flag of ReadTag.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int ReadLong([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int ReadLongH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern float ReadReal([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern float ReadRealH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

		/// <summary>
		/// The BSTR result is converted to a managed string after the call, as in ReadStringH
		/// below.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string ReadString([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [Out] ref bool bSubsrcibe);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string ReadStringH([In] int hSymbol, [In] [Out] ref bool bSubsrcibe);

		/// <summary>
		/// Typed writes pass newVal by value, unlike WriteTag, whose VARIANT goes by reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteLong([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] int newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteLongH([In] int hSymbol, [In] int newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteReal([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] float newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteRealH([In] int hSymbol, [In] float newVal);

		/// <summary>
		/// newVal is converted to a BSTR for the call. The tag name travels the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteString([In] [MarshalAs(UnmanagedType.BStr)] string bstrTag, [In] [MarshalAs(UnmanagedType.BStr)] string newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void WriteStringH([In] int hSymbol, [In] [MarshalAs(UnmanagedType.BStr)] string newVal);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void RefreshStatus();

		/// <summary>
		/// bstrPath goes as a BSTR with the same bSmartPLC flag used by ConnectEthernet and
		/// ConnectSerial.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetSymbolPath([In] [MarshalAs(UnmanagedType.BStr)] string bstrPath, [In] bool bSmartPLC);

		/// <summary>
		/// Takes no arguments and returns nothing, so a failure arrives only as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void TagsAcknowledged();
	}
}
