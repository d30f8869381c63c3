// Stand-in for the module-level functions of the native licensing library linked into the
// AlbeNex mixed-mode assembly (shutdown and freeing of buffers it handed out). Compiled into
// AlbeNex.
using System;
using System.Runtime.InteropServices;

internal static class NativeModule
{
	private static volatile bool s_shutDown;

	/// <summary>
	/// True once _Shutdown has run: later checks report a broken session.
	/// </summary>
	public static bool IsShutDown
	{
		get { return s_shutDown; }
	}

	public static void _Shutdown()
	{
		s_shutDown = true;
		NativeLicenseCheckClient.StopAll();
	}

	/// <summary>
	/// Frees a character buffer allocated on the native heap.
	/// </summary>
	public static unsafe void DeleteBuffer(sbyte* buffer)
	{
		if (buffer != null)
		{
			Marshal.FreeHGlobal((IntPtr)buffer);
		}
	}
}
