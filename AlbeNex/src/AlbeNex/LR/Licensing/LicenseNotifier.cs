using System;
using System.Threading;
using msclr.interop;
using AlbeNex.LR.Common;
using AlbeNex.LR.Licensing;

namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// Managed C# object managing a proxy back to the C License Check Client
	/// </summary>
	internal partial class LicenseNotifier : IDisposable
    {
        /// <summary>
        /// OnLicenseStatus event raised when the C License Check Client
        /// has an update on the status of the license check.
        /// </summary>
        public event EventHandler<LicenseStatusEventArgs> OnLicenseStatus;

        /// <summary>
        /// Pointers to the NativeLicenseCheckClient C object
        /// including delegates and marshallers.
        /// </summary>
        private unsafe NativeLicenseCheckClient* m_pImpl;

        /// <summary>
        /// These are used to pass the delegate that references the function
        /// OnStatusUpdate from C back over to NativeLicenseCheckClient 
        /// and back down into C. This callback is called
        /// when a check for a license is complete and the result become available.
        /// </summary>
        private System.Runtime.InteropServices.GCHandle m_delegateHandle;

        /// <summary>
        /// Lock for accessing 'm_mostRecentStatus'.
        /// </summary>
        private object m_lockObj;

        /// <summary>
        /// Saved status for the last licensing callback invoked.
        /// This callback is invoked from C++ and sets this member.
        /// Prevent access to this while the callback is setting it
        /// by utilizing a lock object.
        /// </summary>
        private StatusCode m_mostRecentStatus;

        /// <summary>
        /// Destructor.
        /// </summary>
        ~LicenseNotifier()
        {
            // The finalizer runs the same DisposeImpl as Dispose(true), because native state must
            // be released on both paths.
            Dispose(false);
        }

        /// <summary>
        /// Accessor - This is used to determine if a check was completed from the
        /// ILicManager::Check during a session using LRLicenseUtilityS. This accessor needs
        /// to be used in conjunction with the OnLicenseStatus event as to be notified when the
        /// result of the check is obtained.
        /// </summary>
		public StatusCode MostRecentStatus
        {
            get
            {
                // The lock gives a consistent read against the callback thread that writes this
                // value.
                Monitor.Enter(m_lockObj);
                StatusCode status = m_mostRecentStatus;
                Monitor.Exit(m_lockObj);
                return status;
            }
        }

        // Delegate invoked with the license check client has results. Called from C++ .NET.
        private void OnStatusUpdate(StatusCode status)
        {
            // The status is stored under the lock before the event is raised, so handlers that
            // read MostRecentStatus see the new value.
            Monitor.Enter(m_lockObj);
            try
            {
                m_mostRecentStatus = status;
            }
            finally
            {
                Monitor.Exit(m_lockObj);
            }

            // The delegate is copied to a local so a handler removed on another thread cannot
            // cause a null call between the check and the invoke.
            EventHandler<LicenseStatusEventArgs> License = OnLicenseStatus;
            if (License != null)
            {
                // Convoy data to LRApp managed code.
                LicenseStatusEventArgs eventArgs = new LicenseStatusEventArgs(status);
                // Handlers run on the thread that delivered the native callback, outside the lock.
                License(this, eventArgs);
            }
        }

        /// <summary>
        /// Clean up the underlying C++ objects
        /// </summary>
        /// <param name="bManualDispose">
        /// bManualDispose is true if the method was called from Dispose() and false from a destructor.
        /// </param>
        protected virtual void Dispose(bool bManualDispose)
        {
            // Cleanup is the same whether called from Dispose or from the finalizer.
            DisposeImpl();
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
