/*
 * Wraps a native cabinet reader that lives in unmanaged memory and is built in place. Native
 * extract callbacks come back through private handlers that turn string pointers into managed
 * strings and raise the ExtractOpen and ExtractClose events. Any failure is kept in
 * m_extractException rather than thrown across the native boundary. Dispose and Destroy both free
 * the native object through ReleaseNative.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using AlbeNex.LR.FileTransfer;
#pragma warning disable 1591
namespace AlbeNex.LR.CabinetLib
{
	internal unsafe partial class CabIn : IDisposable
	{
		private delegate int _ExtractCloseHandler(IntPtr strFileName, IntPtr strStoredName);

		private delegate void _ExtractErrorHandler(IntPtr strErrMsg);

		private delegate void _ExtractOpenHandler(IntPtr pStrStoredName, int size, IntPtr pStrFileNameOut);

		private CCabIn* m_cabIn;

		public event ExtractOpenHandler ExtractOpen;

		public event ExtractCloseHandler ExtractClose;

		private Exception m_extractException;

		private static CabIn s_pCur;

		public CabIn()
		{
			// The 1104-byte block matches CCabIn's declared size. If construction throws,
			// constructed stays false and the finally block frees the block so it does not leak. A
			// failed allocation leaves m_cabIn null.
			CCabIn* memory = (CCabIn*)CabNative.New(1104UL);
			bool constructed = false;
			CCabIn* cabIn;
			try
			{
				if (memory != null)
				{
					cabIn = CabNative.ConstructCabIn(memory);
				}
				else
				{
					cabIn = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					CabNative.Delete(memory, 1104UL);
				}
			}
			m_cabIn = cabIn;
		}

		private void Destroy()
		{
			ReleaseNative();
		}

		/// <summary>
		/// Subscribers report a failure by setting args.Exception, which is stored for the caller
		/// and logged instead of being thrown into native code.
		/// </summary>
		private int _ExtractClose(IntPtr strFileName, IntPtr strStoredName)
		{
			string fileName = Marshal.PtrToStringAuto(strFileName);
			string storedName = Marshal.PtrToStringAuto(strStoredName);
			ExtractCloseHandlerEventArgs args = new ExtractCloseHandlerEventArgs(fileName, storedName);
			ExtractCloseHandler f = ExtractClose;
			if (f != null)
			{
				f(this, args);
			}

			if (args.Exception != null)
			{
				m_extractException = args.Exception;
				Debug.WriteLine("Error closing file during extract: " + args.Exception.ToString());
			}

			// The native side gets 1 for success and -1 for failure: with no exception, -(-1)
			// gives 1.
			int retVal = -1;
			if (args.Exception == null)
			{
				retVal = -retVal;
			}

			return retVal;
		}

		/// <summary>
		/// The native message is attached under the "error" key, and it replaces any exception
		/// stored earlier.
		/// </summary>
		private void _ExtractError(IntPtr strErrMsg)
		{
			string errMsg = Marshal.PtrToStringAuto(strErrMsg);
			Exception ex = new Exception("ErrorOpeningTempFile");
			m_extractException = ex;
			ex.Data.Add("error", errMsg);
		}

		public int GetNumFiles()
		{
			return CabNative.GetNumFiles(m_cabIn);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
