using System;
using AlbeNex.LR.Licensing;


namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// Arguments passed to OnLicenseStatus event
	/// </summary>
	internal class LicenseStatusEventArgs :  EventArgs
    {
        /// <summary>
        /// Data to pass back
        /// </summary>
		StatusCode m_status;

        /// <summary>
        /// Constructor.
        /// </summary>
		public LicenseStatusEventArgs(StatusCode status)
        {
            // The setter is used so the status is stored in one place only.
            Status = status;
        }

        /// <summary>
        /// The status code given back by the hardware key.
        /// </summary>
		public StatusCode Status 
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }
	}
}
