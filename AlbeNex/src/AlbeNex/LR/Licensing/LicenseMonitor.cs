/*
 * Lazily created singleton that owns three license notifiers (maintenance end date, main
 * application, scanning engine) and reports each one's most recent status. Start creates all three
 * together, and Stop disposes and clears all three, so the maintenance notifier alone serves as
 * the marker that the monitor is running. The status getters call Start on demand, and a
 * process-exit handler calls Stop.
 */
using System;
using System.Security.Permissions;


namespace AlbeNex.LR.Licensing
{
    class LicenseMonitor
    {
        private LicenseNotifier                 m_statusMaintenance     = null;
        private LicenseNotifier                 m_statusMainApp         = null;
        private LicenseNotifier                 m_statusScanningEngine  = null;
        private static LicenseMonitor           s_instance              = null;

        private bool m_bShutdown;

        /// <summary>
        /// The first call creates the instance and subscribes the exit handler; later calls skip
        /// both, so the handler is registered once per instance created here.
        /// </summary>
        public static LicenseMonitor Instance()
        {
            if(     s_instance == null )
            {
                s_instance = new LicenseMonitor();

                AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            }

            return( s_instance );
        }

        private LicenseMonitor()
        {
            m_bShutdown = false;
        }

        public void Start()
        {
            // Nothing is created if the notifiers already exist or the shutdown flag is set.
            if (m_statusMaintenance == null && !m_bShutdown)
            {
                m_statusMaintenance     = new LicenseNotifier(LicFeatureId.LRMaintenanceContractEndDate,
                                                              30u, true);  // maintenance license end date notification begins 30 days prior to end date.
                m_statusMainApp         = new LicenseNotifier(LicFeatureId.LRMainLicFeatureId, 0u, false);

                // This notifier tracks two features, the full license and the scanning engine,
                // under a single status.
                m_statusScanningEngine  = new LicenseNotifier(new LicFeatureId[2]{ LicFeatureId.LRFullLicense, LicFeatureId.LRScanningEngine }, 0u, false );
            }
        }

        public void Stop()
        {
            // Each notifier is disposed only if it implements IDisposable, because the `as` cast
            // yields null otherwise and `?.` skips the call.
            if (m_statusMaintenance != null)
            {
                (m_statusMaintenance as IDisposable)?.Dispose();
                (m_statusMainApp as IDisposable)?.Dispose();
                (m_statusScanningEngine as IDisposable)?.Dispose();
            }
                  
            m_statusMaintenance     = null;
            m_statusMainApp         = null;
            m_statusScanningEngine  = null;
        }

        public bool Running
        {
            get{ 
                return( m_statusMaintenance != null );
            }
        }

        public StatusCode StatusMainApp
        {
            get
            {
                if( m_statusMaintenance == null )
                {
                    Start();
                }

                // When Start created nothing because the shutdown flag was set, ErrBrokenSession
                // is returned in place of a real status.
                return((m_statusMainApp == null) ? StatusCode.ErrBrokenSession : m_statusMainApp.MostRecentStatus);
            }
        }

        public StatusCode StatusMaintenance
        {
            get
            {
                if (m_statusMaintenance == null)
                {
                    Start();
                }

                return ((m_statusMaintenance == null) ? StatusCode.ErrBrokenSession : m_statusMaintenance.MostRecentStatus);
            }
        }

        public StatusCode StatusScanningEngine
        {
            get
            {
                if (m_statusMaintenance == null)
                {
                    Start();
                }

                return ((m_statusScanningEngine == null) ? StatusCode.ErrBrokenSession : m_statusScanningEngine.MostRecentStatus);
            }
        }

        private static void OnProcessExit(object sender, EventArgs args)
        {
            if (s_instance == null)
            {
                s_instance = new LicenseMonitor();

                AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            }

            // Stop is called only while the notifiers exist.
            if (s_instance.m_statusMaintenance != null)
            {
                Instance().Stop();
            }
        }
    }
}
