// Stand-in for the native hardware-key licensing library (Bellerio::Licensing, LicenseUtility.h)
// that was linked into the AlbeNex mixed-mode assembly. No hardware key (dongle) and no key driver
// exist here, so every check refuses: the key is reported as not attached. Nothing (no key, file,
// setting or date) makes a check pass. Compiled into AlbeNex.
using System;
using System.Runtime.InteropServices;
using AlbeNex.LR.Licensing;

namespace Bellerio.Licensing
{
	/// <summary>
	/// Native license target: the features asked for and the result of the last check.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct LicenseTarget
	{
		private int m_featureCount;
		private uint m_warnDays;
		private int m_daysUntilExpiration;
		private StatusCode m_lastStatus;

		public static LicenseTarget* New(LicFeatureId[] features, uint warnDays, string buildDate)
		{
			LicenseTarget* target = (LicenseTarget*)Marshal.AllocHGlobal(sizeof(LicenseTarget));
			target->m_featureCount = features == null ? 0 : features.Length;
			target->m_warnDays = warnDays;
			target->m_daysUntilExpiration = 0;
			target->m_lastStatus = StatusCode.ErrBrokenSession;
			return target;
		}

		public static void Delete(LicenseTarget* target)
		{
			Marshal.FreeHGlobal((IntPtr)target);
		}

		/// <summary>
		/// Looks for the features on the hardware key. There is no key on this machine.
		/// </summary>
		public StatusCode Check()
		{
			if (NativeModule.IsShutDown)
			{
				m_lastStatus = StatusCode.ErrBrokenSession;
			}
			else if (m_featureCount == 0)
			{
				m_lastStatus = StatusCode.FeatureNotFound;
			}
			else
			{
				m_lastStatus = StatusCode.ERR_NoKeyAttached;
			}
			m_daysUntilExpiration = 0;
			return m_lastStatus;
		}

		/// <summary>
		/// Days until the end date read from the key by the last check (none without a key).
		/// </summary>
		public int GetDaysUntilExpiration()
		{
			return m_daysUntilExpiration;
		}

		public StatusCode WriteBytesToKey(byte[] buffer)
		{
			return NativeModule.IsShutDown ? StatusCode.ErrBrokenSession : StatusCode.ERR_NoKeyAttached;
		}

		public StatusCode ReadBytesFromKey(ref byte[] buffer)
		{
			return NativeModule.IsShutDown ? StatusCode.ErrBrokenSession : StatusCode.ERR_NoKeyAttached;
		}
	}
}
