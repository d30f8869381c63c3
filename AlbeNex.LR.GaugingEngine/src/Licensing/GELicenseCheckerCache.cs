using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Licensing;

namespace AlbeNex.LR.GaugingEngine.Licensing
{
    /// <summary>
    /// Works out the Gauging Engine licence state of an LR and keeps it for a short while, so
    /// that the checks made per target and per task do not each go to the licence key.
    /// </summary>
    internal static class GELicenseCheckerCache
    {
        private static readonly TimeSpan s_maxAge = TimeSpan.FromMinutes(1);
        private static readonly Dictionary<ClrController, Tuple<DateTime, GELicenseCheckStatus>> s_cache = new Dictionary<ClrController, Tuple<DateTime, GELicenseCheckStatus>>();
        private static readonly object s_lock = new object();

        /// <summary>
        /// The licence state for the controller (the key's state alone when it is null).
        /// </summary>
        public static GELicenseCheckStatus Check(ClrController controller)
        {
            lock (s_lock)
            {
                Tuple<DateTime, GELicenseCheckStatus> entry;
                if (controller != null && s_cache.TryGetValue(controller, out entry) && DateTime.UtcNow - entry.Item1 < s_maxAge)
                    return entry.Item2;

                GELicenseCheckStatus status = Evaluate(controller);
                if (controller != null)
                    s_cache[controller] = Tuple.Create(DateTime.UtcNow, status);
                return status;
            }
        }

        /// <summary>
        /// Forgets every cached state (e.g. after a licence file was written).
        /// </summary>
        public static void Clear()
        {
            lock (s_lock)
                s_cache.Clear();
        }

        private static GELicenseCheckStatus Evaluate(ClrController controller)
        {
            // The licensing module itself must be intact before any answer of it counts.
            if (!LRLicensing.CheckLicensingIntegrity())
                return GELicenseCheckStatus.LicensingSystemIntegrityFailure;

            // Maintenance contract of the LR application software.
            if (!LRLicensing.IsCheckMaintenanceContractSuccess(LRLicensing.CheckMaintenanceContract()))
                return GELicenseCheckStatus.LRASMaintenanceExpired;

            // GE feature code on the key.
            if (!LRLicensing.CheckLicense(LRLicensing.FeatureId.GaugingEngineScan, true))
                return GELicenseCheckStatus.NoGEFeatureCode;

            // Per-LR licence: the key file lists the LRs the GE may run on.
            byte[] buffer = null;
            if (!LicenseUtility.IsLicenseCheckSuccess(LRLicensing.ReadHardwareKeyFile(ref buffer)) || buffer == null)
                return GELicenseCheckStatus.NoGELicenseForThisLR;

            HardwareSerialNumber lr;
            try
            {
                string hostName = controller == null ? null : controller.Session.HostName;
                lr = new HardwareSNKeyFile(buffer).SerialNumbers.FirstOrDefault(sn => string.Equals(sn.NodeName, hostName, StringComparison.OrdinalIgnoreCase));
            }
            catch (FormatException)
            {
                return GELicenseCheckStatus.NoGELicenseForThisLR;
            }
            if (lr == null)
                return GELicenseCheckStatus.NoGELicenseForThisLR;
            if (lr.MaintenanceEndDate < DateTime.Today)
                return GELicenseCheckStatus.GEMaintenanceExpiredForThisLR;

            return LRLicensing.CheckLicense(LRLicensing.FeatureId.GaugingEngineFeatureExtraction, true)
                ? GELicenseCheckStatus.GEScanAndFeatureLicensed
                : GELicenseCheckStatus.GEScanLicensed;
        }
    }

    /// <summary>
    /// Meaning of each licence state.
    /// </summary>
    internal static class GELicenseCheckStatusExtensions
    {
        /// <summary>
        /// True when the GE may run (scan only, or scan and features).
        /// </summary>
        public static bool IsSuccess(this GELicenseCheckStatus status)
        {
            return status == GELicenseCheckStatus.GEScanLicensed || status == GELicenseCheckStatus.GEScanAndFeatureLicensed;
        }

        public static string ErrorMessage(this GELicenseCheckStatus status)
        {
            switch (status)
            {
                case GELicenseCheckStatus.LicensingSystemIntegrityFailure:
                    return "The licensing system failed its integrity check.";
                case GELicenseCheckStatus.LRASMaintenanceExpired:
                    return "The LR application software maintenance contract has expired or was not found.";
                case GELicenseCheckStatus.NoGEFeatureCode:
                    return "The licence key holds no Gauging Engine feature code.";
                case GELicenseCheckStatus.NoGELicenseForThisLR:
                    return "There is no Gauging Engine licence for this LR.";
                case GELicenseCheckStatus.GEMaintenanceExpiredForThisLR:
                    return "The Gauging Engine maintenance for this LR has expired.";
                case GELicenseCheckStatus.GEScanLicensed:
                    return "Gauging Engine scanning is licensed; feature measurement is not.";
                case GELicenseCheckStatus.GEScanAndFeatureLicensed:
                    return "Gauging Engine scanning and feature measurement are licensed.";
                default:
                    return "The Gauging Engine licence state is unknown.";
            }
        }
    }

    /// <summary>
    /// Thrown when the GE is started without a licence.
    /// </summary>
    internal class GELicenseFailureException : Exception
    {
        public GELicenseFailureException(GELicenseCheckStatus status)
            : base("Gauging Engine licence check failed: " + status.ErrorMessage())
        {
            Status = status;
        }

        public GELicenseCheckStatus Status { get; }
    }
}
