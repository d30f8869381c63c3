/*
 * Decides whether a connected controller's firmware and motion-control versions are new enough for
 * tuning-related features, and classifies its motion controller. Each Check method switches on the
 * scanner type carried in the session's firmware version. Fx, Ax and S610 form one family and APD,
 * XD, S930, IR, IRS and BTA form another, each with its own minimum versions. Any other type is
 * rejected. MotionControlType separately maps the firmware major number to a controller kind.
 */
using System;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    static class VersionChecker
    {
        /// <summary>
        /// Relies only on the session scanner type's IsG4Plus result; no version numbers are
        /// examined.
        /// </summary>
        public static bool IsAPDIS(IClrController controller)
        {
            return controller.Session.ScannerType.IsG4Plus();
        }

        /// <summary>
        /// Applies the motion-control rule of CheckMceVersions and the firmware floor of
        /// CheckWreVersions together, so it passes only when both of those methods would pass.
        /// </summary>
        public static bool CheckTuningVersions(IClrController controller)
        {
            switch (controller.Session.FirmwareVersion.ScannerType)
            {
                case ScannerType.Fx:
                case ScannerType.Ax:
                case ScannerType.S610:
                    // First family: the motion-control version must be at least 3.4 with date
                    // parts 2010, 6, 25.
                    if (controller.Session.MotionControlVersion.CompareTo(new MotionControlVersion(
                        3, 4, 2010, 6, 25)) < 0)
                    {
                        return false;
                    }
                    if (controller.Session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 5, 2, 7, FirmwareReleaseType.TestVersion)) < 0)
                    {
                        return false;
                    }
                    break;
                case ScannerType.APD:
                case ScannerType.XD:
                case ScannerType.S930:
                case ScannerType.IR:
                case ScannerType.IRS:
                case ScannerType.BTA:
                    // Second family: the motion-control minimum matters only while the firmware is
                    // below 7.0.0 release. Firmware 6.5 with motion control 4.2 makes both
                    // comparisons negative and fails, while firmware 7.0.0 passes whatever the
                    // motion-control version.
                    if ((controller.Session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 7, 0, 0, FirmwareReleaseType.Release)) < 0) &&
                        (controller.Session.MotionControlVersion.CompareTo(new MotionControlVersion(
                        4, 3, 2010, 6, 25)) < 0))
                    {
                        return false;
                    }
                    // This 6.0.0 test-version firmware floor is checked even when the preceding
                    // condition passed.
                    if (controller.Session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 6, 0, 0, FirmwareReleaseType.TestVersion)) < 0)
                    {
                        return false;
                    }
                    break;
                // Any unlisted scanner type, including Unknown, fails every check.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same motion-control rules as CheckTuningVersions, but with no firmware floor for the
        /// first family or 6.0.0 floor for the second.
        /// </summary>
        public static bool CheckMceVersions(IClrController controller)
        {
            switch (controller.Session.FirmwareVersion.ScannerType)
            {
                case ScannerType.Fx:
                case ScannerType.Ax:
                case ScannerType.S610:
                    if (controller.Session.MotionControlVersion.CompareTo(new MotionControlVersion(
                        3, 4, 2010, 6, 25)) < 0)
                    {
                        return false;
                    }
                    break;
                case ScannerType.APD:
                case ScannerType.XD:
                case ScannerType.S930:
                case ScannerType.IR:
                case ScannerType.IRS:
                case ScannerType.BTA:
                    if ((controller.Session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 7, 0, 0, FirmwareReleaseType.Release)) < 0) &&
                        (controller.Session.MotionControlVersion.CompareTo(new MotionControlVersion(
                        4, 3, 2010, 6, 25)) < 0))
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only the firmware floors apply here; motion-control version is ignored for both
        /// families.
        /// </summary>
        public static bool CheckWreVersions(IClrController controller)
        {
            switch (controller.Session.FirmwareVersion.ScannerType)
            {
                case ScannerType.Fx:
                case ScannerType.Ax:
                case ScannerType.S610:
                    if (controller.Session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 5, 2, 7, FirmwareReleaseType.TestVersion)) < 0)
                    {
                        return false;
                    }
                    break;
                case ScannerType.APD:
                case ScannerType.XD:
                case ScannerType.S930:
                case ScannerType.IR:
                case ScannerType.IRS:
                case ScannerType.BTA:
                    if (controller.Session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 6, 0, 0, FirmwareReleaseType.TestVersion)) < 0)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        public static MotionControllerType MotionControlType(IClrController controller)
        {
            try
            {
                // Majors 5 and 6 map to Mei, and 7 or higher maps to NM. Anything below 5 falls
                // through to Unknown.
                if (controller.Session.FirmwareVersion.Major == 5 ||
                    controller.Session.FirmwareVersion.Major == 6)
                {
                    return MotionControllerType.Mei;
                }
                else if (controller.Session.FirmwareVersion.Major >= 7)
                {
                    return MotionControllerType.NM;
                }
                return MotionControllerType.Unknown;
            }
            catch
            {
                // Unlike the Check methods, any exception while reading the session or firmware
                // version yields Unknown instead of propagating to the caller.
                return MotionControllerType.Unknown;
            }
        }
    }
}
