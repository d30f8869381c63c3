using AlbeNex.LR.Common;
#pragma warning disable 1591
namespace AlbeNex.LR.CabinetLib
{
	/// <summary>
	/// The rest of CabOut: opening a cabinet and adding files through CabNative.
	/// </summary>
	internal unsafe partial class CabOut
	{
		~CabOut()
		{
			Dispose(false);
		}

		public void Open(string cabFile)
		{
			if (!CabNative.Open(m_cabout, cabFile))
			{
				MError.Throw(
					"OpenCabFile",
					new object[] { "cabFile", cabFile, "error", GetLastErrorString() }
				);
			}
		}

		/// <summary>
		/// Adds fileName to the cabinet under storeName.
		/// </summary>
		public void AddFile(string fileName, string storeName)
		{
			if (!CabNative.AddFile(m_cabout, fileName, storeName))
			{
				MError.Throw(
					"AddFileToCabFile",
					new object[] { "file", fileName, "storeName", storeName, "error", GetLastErrorString() }
				);
			}
		}

		private void ReleaseNative()
		{
			CCabOut* cabOut = m_cabout;
			m_cabout = null;
			if (cabOut != null)
			{
				CabNative.DestructCabOut(cabOut);
				CabNative.Delete(cabOut, 832UL);
			}
		}
	}
}
