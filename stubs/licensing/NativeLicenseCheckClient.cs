// Stand-in for the native licence check client of the hardware-key licensing library: it checks
// its features on a timer and reports each result through the FireDelegate callback it was given.
// The checks go to the stand-in LicenseTarget in this folder, which always refuses. Compiled into
// AlbeNex.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using AlbeNex.LR.Licensing;

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct NativeLicenseCheckClient
{
	/// <summary>
	/// Time between two checks.
	/// </summary>
	private const int CheckPeriodMs = 60000;

	private static readonly List<Worker> s_workers = new List<Worker>();

	private IntPtr m_worker;

	/// <summary>
	/// Starts a client that checks the features now and then every minute.
	/// </summary>
	public static NativeLicenseCheckClient* New(LicFeatureId[] features, uint warnDays, bool checkEndDate, IntPtr fire)
	{
		NativeLicenseCheckClient* client = (NativeLicenseCheckClient*)Marshal.AllocHGlobal(sizeof(NativeLicenseCheckClient));
		Worker worker = new Worker(features, warnDays, fire);
		client->m_worker = GCHandle.ToIntPtr(GCHandle.Alloc(worker));
		lock (s_workers)
		{
			s_workers.Add(worker);
		}
		worker.Start();
		return client;
	}

	public static void Delete(NativeLicenseCheckClient* client)
	{
		if (client == null)
		{
			return;
		}
		GCHandle handle = GCHandle.FromIntPtr(client->m_worker);
		Worker worker = (Worker)handle.Target;
		worker.Stop();
		lock (s_workers)
		{
			s_workers.Remove(worker);
		}
		handle.Free();
		Marshal.FreeHGlobal((IntPtr)client);
	}

	public static void StopAll()
	{
		lock (s_workers)
		{
			foreach (Worker worker in s_workers)
			{
				worker.Stop();
			}
		}
	}

	private sealed class Worker
	{
		private readonly LicFeatureId[] m_features;
		private readonly uint m_warnDays;
		private readonly FireDelegate m_fire;
		private readonly object m_lock = new object();
		private Timer m_timer;

		public Worker(LicFeatureId[] features, uint warnDays, IntPtr fire)
		{
			m_features = features;
			m_warnDays = warnDays;
			m_fire = (FireDelegate)Marshal.GetDelegateForFunctionPointer(fire, typeof(FireDelegate));
		}

		public void Start()
		{
			lock (m_lock)
			{
				m_timer = new Timer(CheckNow, null, 0, CheckPeriodMs);
			}
		}

		public void Stop()
		{
			lock (m_lock)
			{
				if (m_timer != null)
				{
					m_timer.Dispose();
					m_timer = null;
				}
			}
		}

		private unsafe void CheckNow(object state)
		{
			lock (m_lock)
			{
				if (m_timer == null)
				{
					return;
				}
				Bellerio.Licensing.LicenseTarget* target = Bellerio.Licensing.LicenseTarget.New(m_features, m_warnDays, null);
				try
				{
					m_fire(target->Check());
				}
				finally
				{
					Bellerio.Licensing.LicenseTarget.Delete(target);
				}
			}
		}
	}
}
