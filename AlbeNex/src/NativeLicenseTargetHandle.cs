using System;

/// <summary>
/// Owns a pointer to a native license target.
/// </summary>
internal partial class NativeLicenseTargetHandle : IDisposable
{
    /// <summary>
    /// The native license target.
    /// </summary>
    private unsafe Bellerio.Licensing.LicenseTarget* m_ptr;

    /// <summary>
    /// Constructor.
    /// </summary>
    public unsafe NativeLicenseTargetHandle()
    {
        // A null pointer means no target is owned, so Release returns null and no native object is
        // destroyed.
        m_ptr = null;
    }

    /// <summary>
    /// Access to the native license target.
    /// </summary>
    public unsafe Bellerio.Licensing.LicenseTarget* op_MemberSelection()
    {
        return m_ptr;
    }

    /// <summary>
    /// Gives up ownership of the native license target without destroying it.
    /// </summary>
    public unsafe Bellerio.Licensing.LicenseTarget* Release()
    {
        // The field is cleared before returning, so a later Reset or Dispose cannot destroy a
        // target that has passed to the caller.
        Bellerio.Licensing.LicenseTarget* target = m_ptr;
        m_ptr = null;
        return target;
    }

    /// <summary>
    /// Destroys the native license target.
    /// </summary>
    public unsafe void Reset()
    {
        // Passing null destroys the current target and leaves the handle empty.
        Reset(null);
    }

    /// <summary>
    /// Clean up the underlying native object
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Native cleanup runs only on an explicit Dispose call, not from the finalizer path.
        if (disposing)
        {
            DisposeImpl();
        }
    }

    /// <summary>
    /// Implements the IDisposable.Dispose method.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
