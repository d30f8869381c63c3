/*
 * Wraps a native cabinet writer held in 832 bytes of unmanaged memory and constructed in place.
 * Close reports a native failure as an MError that carries the native error text.
 */
using System;
using System.Runtime.ExceptionServices;
using AlbeNex.LR.Common;
#pragma warning disable 1591
namespace AlbeNex.LR.CabinetLib
{
	internal unsafe partial class CabOut : IDisposable
	{
		private CCabOut* m_cabout;

		public CabOut()
		{
			// If construction throws, the finally block frees the raw block. A failed allocation
			// leaves m_cabout null.
			CCabOut* memory = (CCabOut*)CabNative.New(832UL);
			bool constructed = false;
			CCabOut* cabOut;
			try
			{
				if (memory != null)
				{
					cabOut = CabNative.ConstructCabOut(memory);
				}
				else
				{
					cabOut = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					CabNative.Delete(memory, 832UL);
				}
			}
			m_cabout = cabOut;
		}

		private void Destroy()
		{
			ReleaseNative();
		}

		public void Close()
		{
			// A false result is turned into an exception that includes the writer's last error
			// message.
			bool ret = CabNative.Close(m_cabout);
			if (!ret)
			{
				MError.Throw(
					"CloseCabFile",
					new object[] { "error", GetLastErrorString() }
				);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			ReleaseNative();
		}

		private string GetLastErrorString()
		{
			return new string(CabNative.GetLastErrorString(m_cabout));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
