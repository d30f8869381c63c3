using AlbeNex.LR.Licensing;

/// <summary>
/// The rest of NativeLicenseTargetHandle: taking and destroying a native license target.
/// </summary>
internal partial class NativeLicenseTargetHandle
{
	/// <summary>
	/// Takes ownership of target, destroying the target owned before (null leaves the handle
	/// empty).
	/// </summary>
	public unsafe void Reset(Bellerio.Licensing.LicenseTarget* target)
	{
		Bellerio.Licensing.LicenseTarget* previous = m_ptr;
		m_ptr = target;
		if (previous != null && previous != target)
		{
			Bellerio.Licensing.LicenseTarget.Delete(previous);
		}
	}

	private void DisposeImpl()
	{
		unsafe
		{
			Reset(null);
		}
	}
}

namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// The rest of LicenseTarget: construction and the calls into the native license target.
	/// </summary>
	internal partial class LicenseTarget
	{
		/// <summary>
		/// A target for one feature.
		/// </summary>
		public LicenseTarget(LicFeatureId id)
			: this(new LicFeatureId[] { id }, 0u, null)
		{
		}

		/// <summary>
		/// A target that is licensed when any of the features is.
		/// </summary>
		public LicenseTarget(LicFeatureId[] ids)
			: this(ids, 0u, null)
		{
		}

		/// <summary>
		/// A target for a dated feature: warnDays before its end date the check warns, and a build
		/// date after the end date is not covered.
		/// </summary>
		public LicenseTarget(LicFeatureId id, uint warnDays, string buildDate)
			: this(new LicFeatureId[] { id }, warnDays, buildDate)
		{
		}

		private unsafe LicenseTarget(LicFeatureId[] ids, uint warnDays, string buildDate)
		{
			m_impl = new NativeLicenseTargetHandle();
			m_freeTargetOnDispose = true;
			m_impl.Reset(Bellerio.Licensing.LicenseTarget.New(ids, warnDays, buildDate));
		}

		/// <summary>
		/// Checks the features on the hardware key.
		/// </summary>
		public unsafe StatusCode Check()
		{
			return m_impl.op_MemberSelection()->Check();
		}

		/// <summary>
		/// Days until the end date found by the last successful check.
		/// </summary>
		public unsafe int GetDaysUntilExpiration()
		{
			return m_impl.op_MemberSelection()->GetDaysUntilExpiration();
		}

		public unsafe StatusCode WriteBytesToKey(byte[] buffer)
		{
			return m_impl.op_MemberSelection()->WriteBytesToKey(buffer);
		}

		public unsafe StatusCode ReadBytesFromKey(ref byte[] buffer)
		{
			return m_impl.op_MemberSelection()->ReadBytesFromKey(ref buffer);
		}
	}
}
