using System.Diagnostics;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// CLI layer wrapping the real, unmanaged, licensing library
	/// </summary>
	internal class LRLicensing
    {
        public enum FeatureId
        {
            /// <summary>
            /// Several names share 2803, so converting one of them back to a name does not identify
            /// which one was used.
            /// </summary>
            FullLicense = 2802,
            ScanningEngine = 2803,  // Should no longer be needed, but citation of old name will make it compile.
            AR2_ScanningEngine = 2803,
            GaugingEngineScan = 2803,
            GaugingEngineFeatureExtraction = 2803,
            LRStudioGEAutomation = 2803
        }

        /// <summary>
        /// LicenseUtility.h enum value used by CheckMaintenanceContract
        /// wrapper method.
        /// </summary>
        public enum MaintenanceContractStatus
        {
            /// <summary>
            /// No Maintenance Contract feature found. 
			/// The no license check (StatusCode.ErrFullLicenseNotFound) or
            /// no maintenance contract check (StatusCode.ErrMaintenanceContractNotFound)	was found.
            /// Phython treats (StatusCode.ErrNoLicense and (StatusCode.ErrBuildIsFromAfterMaintenanceContractExpiration) as expired.
            /// </summary>
            NoLicense = 0,

            /// <summary>
            /// Maintenance Contract feature found and is valid.
            /// </summary>
            LicenseOK,

            /// <summary>
            /// Maintenance Contract feature found but is almost expired.
            /// </summary>
            LicenseAboutToExpire,

            /// <summary>
            /// Maintenance Contract feature found but is expired
            /// </summary>
            LicenseExpired,

            /// <summary>
            /// Maintenance contract license is good, but is older than
            /// the build date.
            /// </summary>
            LicenseDoesNotCoverThisSoftware,
		}

		/// <summary>
		/// This is cast to FeatureId even though it matches no named member.
		/// </summary>
		private static int c_mainAppLicense = 2800;
        
		// Logger
        private static ILog s_log;
		
		/// <summary>
        /// Static constructor.
        /// </summary>
        static LRLicensing()
        {
            // Instantiate the Logger
			s_log = LogManager.GetLogger("AlbeNex.LR.Licensing.CLRLicensing");
		}

        /// <summary>
        /// Check main application license
        /// </summary>
		public static bool CheckAppLicense()
        {
            // The full license is deliberately not accepted in place of the main application
            // license.
            return IsLicensed((FeatureId)c_mainAppLicense, false /* don't check full license*/);
        }

        /// <summary>
        /// Check date LR Maintenance Contract is valid
        /// </summary>
		public static MaintenanceContractStatus CheckMaintenanceContract()
        {
            StatusCode status = StatusCode.Success;
			
			// The target is disposed before the status is mapped, so the native object is not held
			// while logging.
			using (LicenseTarget target = new LicenseTarget(LicFeatureId.LRMaintenanceContractEndDate,
				30u,
				"Oct 14 2024"))
            {
                status = target.Check();
            }
			
            switch (status)
            {
            case StatusCode.Success:
				return MaintenanceContractStatus.LicenseOK;
                
            case StatusCode.WarnMaintenanceContractExpired:
                s_log.InfoFormat("WARNING: Maintenance contract license is expired!");
                return MaintenanceContractStatus.LicenseExpired;
				
            case StatusCode.ErrBuildIsFromAfterMaintenanceContractExpiration:
                s_log.InfoFormat("WARNING: Maintenance contract does not cover this software!");
                return MaintenanceContractStatus.LicenseDoesNotCoverThisSoftware; 
				
            case StatusCode.WarnLicenseAboutToExpire:
                s_log.InfoFormat("WARNING: Maintenance contract license is about to expire!");
                return MaintenanceContractStatus.LicenseAboutToExpire;

            // Any status not listed here, including unrelated errors, is reported as NoLicense.
            default:
                s_log.InfoFormat("WARNING: No maintenance contract license found! ({0})", status.ToString());
                return MaintenanceContractStatus.NoLicense;
            }
        }

        /// <summary>
        /// Check number of days maintenance agreement is valid
        /// </summary>
        public static int GetDaysUntilMaintenanceExpires()
        {
            // If the check fails, int.MaxValue is returned, so callers comparing against a
            // threshold treat that as not expiring.
            const int daysInFuture = int.MaxValue;
            using (LicenseTarget target = new LicenseTarget(LicFeatureId.LRMaintenanceContractEndDate,
                30u,
                "Oct 14 2024"))
            {
                if (LicenseUtility.IsLicenseCheckSuccess(target.Check()))
                {
                    // This is read only after a successful check; a failed check never reaches
                    // this call.
                    int remainingDays = target.GetDaysUntilExpiration();
                    return remainingDays;
                }
            }
            return daysInFuture;
        }

        /// <summary>
        /// Check specified license
        /// </summary>
		public static bool CheckLicense(FeatureId id, bool complete)
        {
            if (complete)
            {
                // Complete mode requires a valid checksum and the main app license before the
                // maintenance contract is checked.
                if (LicenseUtility.ValidateLicensingChecksum() && IsLicensed(
                    (FeatureId)c_mainAppLicense, false /* don't check full license */) )
                {
                    MaintenanceContractStatus status = CheckMaintenanceContract();
                    switch (status)
                    {
                    // A missing contract fails the whole check.
                    case MaintenanceContractStatus.NoLicense:
                        // Should not happen as maintenance contract license presence already validated at startup before coming here.
                        return false;
                    case MaintenanceContractStatus.LicenseOK:
                    case MaintenanceContractStatus.LicenseAboutToExpire:
                    // An expired contract is still accepted here, the same as in
                    // IsCheckMaintenanceContractSuccess.
                    case MaintenanceContractStatus.LicenseExpired:
                        // If maintenance license is expired, this is no longer sufficient 
						// to go the rest of the way, but COTSScan reports valid checks for these cases.
                        if (IsLicensed(id, true /* also check full license*/))
                        {
                            return true;
                        }
                        // The break leads to the final return false;
                        // LicenseDoesNotCoverThisSoftware also ends there.
                        break;
                    }
                }
                return false;
            }
            else
            {
                // Quick mode skips the checksum and contract checks and accepts either the feature
                // or the full license.
                return IsLicensed(id, true /* also check full license*/);
            }
        }

        public static bool CheckLicense(FeatureId id)
        {
            // This overload uses the quick check.
            return CheckLicense(id, false);
        }

        /// <summary>
        /// Was CheckLicense successful?
        /// </summary>
		public static bool IsCheckMaintenanceContractSuccess(MaintenanceContractStatus status)
        {
            switch (status)
            {
                case MaintenanceContractStatus.LicenseOK:
                case MaintenanceContractStatus.LicenseAboutToExpire:
                case MaintenanceContractStatus.LicenseExpired:
                    // An expired contract counts as success; only NoLicense and unknown values
                    // fail.
                    return true;

                case MaintenanceContractStatus.NoLicense:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Validate checksum for a license
        /// </summary>
        public static bool CheckLicensingIntegrity()
        {
            return LicenseUtility.ValidateLicensingChecksum();
        }

        /// <summary>
        /// Write license file to a key
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static StatusCode WriteHardwareKeyFile(byte[] buffer)
        {
            StatusCode retVal;
            using (LicenseTarget target = new LicenseTarget(new LicFeatureId[] { LicFeatureId.LRFullLicense,
                LicFeatureId.LRGaugingEngineScan }))
            {
                retVal = target.WriteBytesToKey(buffer);
                // A status of zero means success; any other status is logged and returned
                // unchanged to the caller.
                if (retVal != 0)
                {
                    s_log.InfoFormat("File not written to key ({0})", retVal.ToString());
                }
            }
            return retVal;
        }

        /// <summary>
        /// Read license file from a key
        /// </summary>
        public static StatusCode ReadHardwareKeyFile(ref byte[] buffer)
        {
            StatusCode retVal;
            using (LicenseTarget target = new LicenseTarget(new LicFeatureId[] { LicFeatureId.LRFullLicense,
                LicFeatureId.LRGaugingEngineScan }))
            {
                // Both the buffer and the status come back to the caller even on failure; a
                // failure is logged only.
                retVal = target.ReadBytesFromKey(ref buffer);
                if (retVal != 0)
                {
                    s_log.InfoFormat("File not read from key ({0})", retVal.ToString());
                }
            }
            return retVal;
        }

        /// <summary>
        /// Cleanup after done using the license utilities.
        /// </summary>
        public static void Shutdown()
        {
            System.Diagnostics.Debug.WriteLine("LRLicensing::Shutdown()");            
            // This shuts down the native module; later license calls must not expect it to still
            // work.
            NativeModule._Shutdown();
        }

        /// <summary>
        /// Is specified feature licensed
        /// </summary>
		private static bool IsLicensed(FeatureId id, bool orFullLicense)
        {
            StatusCode status = StatusCode.Success;

            // The full license is added only when it is not already the feature being checked, so
            // it never appears twice in the list.
            using (LicenseTarget target = orFullLicense && id != FeatureId.FullLicense ?
                new LicenseTarget(new LicFeatureId[] { (LicFeatureId)id, LicFeatureId.LRFullLicense }) : new LicenseTarget((LicFeatureId)id))
            {
                status = target.Check();
            }
            return LicenseUtility.IsLicenseCheckSuccess(status);
        }
		
		private static bool IsLicensed(FeatureId id) { return IsLicensed(id, true); }
	}
}
