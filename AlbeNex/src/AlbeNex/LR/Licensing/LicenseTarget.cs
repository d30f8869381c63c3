using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Licensing;
using msclr.interop;

namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// Manages interface to license capture, validation, and checking
	/// </summary>
	internal partial class LicenseTarget : IDisposable
    {
        /// <summary>
        /// m_impl is the LicenseTarget instance as resolved in C or on the Hardware Key.
        /// The class uses this license target object instance to check for licenses as well as write
        /// a license target to a key.
        /// </summary>
        private readonly NativeLicenseTargetHandle m_impl;
		
		/// <summary>
		/// Determines if the underlying C License Target is destroyed.
		/// If false it will not be destroyed.
		/// If true it will be destroyed.
		/// </summary>
		private bool m_freeTargetOnDispose;
		
		/// <summary>
        /// Destructor.
        /// </summary>
		~LicenseTarget()
        {
            // The finalizer only releases or resets the target; the handle itself is disposed on
            // the explicit Dispose path.
            DisposeImpl();
        }

        /// <summary>
        /// Accessor - determines if the underlying C License Target is destroyed.
        /// If false it will not be destroyed.
        /// If true it will be destroyed.
        /// </summary>
		public bool FreeInternalTargetOnDispose
        {
            get
            {
                return m_freeTargetOnDispose;
            }
            set
            {
                m_freeTargetOnDispose = value;
            }
        }

        /// <summary>
        /// Clean up the underlying C objects
        /// </summary>
        /// <param name="bManualDispose">
        /// bManualDispose is true if the method was called from Dispose() and false from a destructor.
        /// </param>
        protected virtual void Dispose(bool bManualDispose)
        {
            // On an explicit Dispose the handle is disposed in the finally block, even if
            // DisposeImpl throws.
            if (bManualDispose)
            {
                try
                {
                    DisposeImpl();
                }
                finally
                {
                    m_impl.Dispose();
                }
            }
            else
            {
                DisposeImpl();
            }
        }
        
        /// <summary>
        /// Clean up the underlying C objects
        /// </summary>
        private unsafe void DisposeImpl()
        {
            // Destroy the internal C License Target only when requested,
            // otherwise give it up without destroying it.
            if (m_freeTargetOnDispose)
            {
                // Reset destroys the native target; this is used only when this object owns it.
                m_impl.Reset();
            }
            else
            {
                // Release gives up the pointer without destroying it, so a target shared elsewhere
                // stays valid.
                m_impl.Release();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Implements the IDisposable.Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true /* indicating manual Dispose is being called */);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
