using System.Runtime.InteropServices;

namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// The rest of LicenseNotifier: creating and destroying its native license check client.
	/// </summary>
	internal partial class LicenseNotifier
	{
		public LicenseNotifier(LicFeatureId id, uint warnDays, bool checkEndDate)
			: this(new LicFeatureId[] { id }, warnDays, checkEndDate)
		{
		}

		/// <summary>
		/// Starts a native check client for the features; it reports each result through
		/// OnStatusUpdate.
		/// </summary>
		public unsafe LicenseNotifier(LicFeatureId[] ids, uint warnDays, bool checkEndDate)
		{
			m_lockObj = new object();
			// No check has reported yet.
			m_mostRecentStatus = StatusCode.ErrBrokenSession;

			FireDelegate fire = new FireDelegate(OnStatusUpdate);
			m_delegateHandle = GCHandle.Alloc(fire);
			m_pImpl = NativeLicenseCheckClient.New(ids, warnDays, checkEndDate, Marshal.GetFunctionPointerForDelegate(fire));
		}

		private unsafe void DisposeImpl()
		{
			NativeLicenseCheckClient* client = m_pImpl;
			m_pImpl = null;
			if (client != null)
			{
				NativeLicenseCheckClient.Delete(client);
			}
			if (m_delegateHandle.IsAllocated)
			{
				m_delegateHandle.Free();
			}
		}
	}
}
