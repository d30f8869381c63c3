/*
 * Declares the managed view of a dual COM interface for an ACR server control, so .NET code can
 * cast a COM object to it and call members either through the vtable or through IDispatch by
 * DispId. No managed code implements it; the runtime forwards each call to the COM object that
 * exposes the interface with this GUID. Settings are exposed as properties, while operations are
 * methods taking scalars or VARIANT-marshalled objects.
 */
using System;
using System.Runtime.InteropServices;

namespace ComACRServer
{
	/// <summary>
	/// Dispatch interface of the ACR server control.
	/// </summary>
	[ComImport]
	[Guid("5CE06EE2-C3A5-4894-889B-04C88C432B2C")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	public interface IContrl
	{
		//
		// Properties
		//

		/// <summary>
		/// Returns the component version string
		/// </summary>
		[DispId(1)]
		string bstrVersion
		{
			// BStr marshalling turns the returned COM BSTR into a managed string.
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// For a ComImport interface, declaration order fixes the vtable slot order for early-bound
		/// callers, so reordering or inserting members breaks them even when every DispId stays the
		/// same.
		/// </summary>
		[DispId(2)]
		int nPort
		{
			[DispId(2)]
			get;
			[DispId(2)]
			[param: In]
			set;
		}

		[DispId(3)]
		int nBPS
		{
			[DispId(3)]
			get;
			[DispId(3)]
			[param: In]
			set;
		}

		[DispId(4)]
		string bstrIP
		{
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(4)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(5)]
		int nBus
		{
			[DispId(5)]
			get;
			[DispId(5)]
			[param: In]
			set;
		}

		/// <summary>
		/// Only a getter is declared, so managed code cannot assign this property.
		/// </summary>
		[DispId(6)]
		bool isOffline
		{
			[DispId(6)]
			get;
		}

		/// <summary>
		/// In a COM interface a bool marshals by default as VARIANT_BOOL, where true is -1 and
		/// false is 0.
		/// </summary>
		[DispId(8)]
		bool bOnConnectTest
		{
			[DispId(8)]
			get;
			[DispId(8)]
			[param: In]
			set;
		}

		[DispId(407)]
		int nMoveProfile
		{
			[DispId(407)]
			get;
			[DispId(407)]
			[param: In]
			set;
		}

		[DispId(408)]
		float fMoveVEL
		{
			[DispId(408)]
			get;
			[DispId(408)]
			[param: In]
			set;
		}

		[DispId(409)]
		float fMoveFVEL
		{
			[DispId(409)]
			get;
			[DispId(409)]
			[param: In]
			set;
		}

		[DispId(410)]
		float fMoveACC
		{
			[DispId(410)]
			get;
			[DispId(410)]
			[param: In]
			set;
		}

		[DispId(411)]
		int nMoveMode
		{
			[DispId(411)]
			get;
			[DispId(411)]
			[param: In]
			set;
		}

		[DispId(412)]
		bool bMoveAbsolute
		{
			[DispId(412)]
			get;
			[DispId(412)]
			[param: In]
			set;
		}

		[DispId(413)]
		int nMoveCounter
		{
			[DispId(413)]
			get;
			[DispId(413)]
			[param: In]
			set;
		}

		[DispId(414)]
		int nArcMode
		{
			[DispId(414)]
			get;
			[DispId(414)]
			[param: In]
			set;
		}

		[DispId(415)]
		bool bArcAbsolute
		{
			[DispId(415)]
			get;
			[DispId(415)]
			[param: In]
			set;
		}

		[DispId(416)]
		bool bArcCCW
		{
			[DispId(416)]
			get;
			[DispId(416)]
			[param: In]
			set;
		}

		#region Methods

		/// <summary>
		/// Late-bound callers invoke members by these DispId numbers, so changing one breaks them
		/// even if the name is kept.
		/// </summary>
		[DispId(99)]
		void Disconnect ();

		[DispId(100)]
		void Connect([In] int nTransport, [In] int nIndex);

		//
		// SetFlag
		//
		[DispId(431)]
		void SetFlag ([In] int nBit, [In] bool bValue, [In] bool bFast);

		//
		// SetParmFloat
		//
		[DispId(432)]
		void SetParmFloat ([In] int nPparm, [In] float fValue, [In] bool bFast);

		//
		// SetParmLong
		//
		[DispId(433)]
		void SetParmLong ([In] int nPparm, [In] int nValue, [In] bool bFast);

		//
		// SetGlobal
		//
		[DispId(434)]
		void SetGlobal ([In] int nCard, [In] int nGlobal, [In] double dValue, [In] bool bFast);

		//
		// Move
		//
		[DispId(435)]
		void Move([In] int nMask, [In, MarshalAs(UnmanagedType.Struct)] object targets);

		//
		// Arc
		//
		[DispId(436)]
		void Arc ([In] int nMask, [In, MarshalAs(UnmanagedType.Struct)] object targets);

		//
		// Stop
		//
		[DispId(438)]
		void Stop([In] bool bDecel);

		//
		// SendRES
		//
		[DispId(439)]
		void SendRES ([In] int nMask);

		[DispId(440)]
		bool TestConnect ();

		[DispId(441)]
		void SetWatchdog ([In] int nInterval, [In] int nRetries);

		/// <summary>
		/// Both values come back through out parameters, so the caller must pass variables to
		/// receive them.
		/// </summary>
		[DispId(442)]
		void GetMoveCounter (out int nCounter, out int nIncrement);

		[DispId(443)]
		void SetMoveCounter ([In] int nCounter, [In] int nIncrement);

		/// <summary>
		/// UnmanagedType.Struct marshals the object as a VARIANT; a managed array placed in it
		/// travels as a SAFEARRAY.
		/// </summary>
		[DispId(444)]
		void SetACRMemory ([In] int nType, [In] int nAddress, [In, MarshalAs(UnmanagedType.Struct)] object values);

		[DispId(445)]
		void SetACRMemoryMask([In] int nAddress, [In] int nNAND, [In] int nOR);

		[DispId(446)]
		void SetParmLongMask ([In] int nPparm, [In] int nNAND, [In] int nOR);

		[DispId(447)]
		void SetFOV([In] int nMask, [In] float fValue);

		[DispId(448)]
		void SetROV([In] int nMask, [In] float fValue);

		[DispId(449)]
		void InitPerformance();

		/// <summary>
		/// The result arrives as a VARIANT and is unwrapped to a managed object, which callers must
		/// cast to the type the COM side put in it.
		/// </summary>
		[DispId(450)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetPerformance();

		[DispId(451)]
		void MoveBatch([In] int nType, [In, MarshalAs(UnmanagedType.Struct)] object moves);

		#endregion
	}
}
