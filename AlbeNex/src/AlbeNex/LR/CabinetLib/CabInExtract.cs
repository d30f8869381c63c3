using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using AlbeNex.LR.Common;
using AlbeNex.LR.FileTransfer;
#pragma warning disable 1591
namespace AlbeNex.LR.CabinetLib
{
	/// <summary>
	/// The rest of CabIn: opening, extracting and closing a cabinet through CabNative.
	/// </summary>
	internal unsafe partial class CabIn
	{
		~CabIn()
		{
			Dispose(false);
		}

		/// <summary>
		/// The callbacks handed to the native extraction; they call the current instance.
		/// </summary>
		private static readonly _ExtractOpenHandler s_extractOpen = (stored, size, fileNameOut) => s_pCur._ExtractOpen(stored, size, fileNameOut);

		private static readonly _ExtractCloseHandler s_extractClose = (fileName, storedName) => s_pCur._ExtractClose(fileName, storedName);

		private static readonly _ExtractErrorHandler s_extractError = errMsg => s_pCur._ExtractError(errMsg);

		public void Open(string cabFile)
		{
			if (!CabNative.Open(m_cabIn, cabFile))
			{
				MError.Throw(
					"OpenCabFile",
					new object[] { "cabFile", cabFile, "error", GetLastErrorString() }
				);
			}
		}

		/// <summary>
		/// Extracts the files of the open cabinet, raising ExtractOpen and ExtractClose for each.
		/// An exception a handler reported is thrown once extraction has stopped.
		/// </summary>
		public void Extract()
		{
			m_extractException = null;
			s_pCur = this;
			bool ret;
			try
			{
				ret = CabNative.Extract(m_cabIn, s_extractOpen.Invoke, s_extractClose.Invoke, s_extractError.Invoke);
			}
			finally
			{
				s_pCur = null;
			}

			if (m_extractException != null)
			{
				Exception ex = m_extractException;
				m_extractException = null;
				throw ex;
			}
			if (!ret)
			{
				MError.Throw(
					"ExtractCabFile",
					new object[] { "error", GetLastErrorString() }
				);
			}
		}

		public void Close()
		{
			CabNative.Close(m_cabIn);
		}

		private void _ExtractOpen(IntPtr pStrStoredName, int size, IntPtr pStrFileNameOut)
		{
			string storedName = Marshal.PtrToStringAuto(pStrStoredName);
			ExtractOpenHandlerEventArgs args = new ExtractOpenHandlerEventArgs(string.Empty, storedName, size);
			ExtractOpenHandler f = ExtractOpen;
			if (f != null)
			{
				f(this, args);
			}

			// The chosen file name goes back in the native character size; an empty name skips the
			// file.
			string fileName = args.FileName ?? string.Empty;
			byte[] bytes = Marshal.SystemDefaultCharSize == 1 ? Encoding.UTF8.GetBytes(fileName) : Encoding.Unicode.GetBytes(fileName);
			int max = (CabNative.MaxPath - 1) * Marshal.SystemDefaultCharSize;
			if (bytes.Length > max)
			{
				m_extractException = new PathTooLongException(fileName);
				bytes = new byte[0];
			}
			Marshal.Copy(bytes, 0, pStrFileNameOut, bytes.Length);
			for (int i = 0; i < Marshal.SystemDefaultCharSize; i++)
			{
				Marshal.WriteByte(pStrFileNameOut, bytes.Length + i, 0);
			}
		}

		private string GetLastErrorString()
		{
			return new string(CabNative.GetLastErrorString(m_cabIn));
		}

		private void ReleaseNative()
		{
			CCabIn* cabIn = m_cabIn;
			m_cabIn = null;
			if (cabIn != null)
			{
				CabNative.DestructCabIn(cabIn);
				CabNative.Delete(cabIn, 1104UL);
			}
		}
	}
}
