using System;
using System.Collections.Generic;
using System.Linq;
using Core = AlbeNex.LR.Core;
using Comm = AlbeNex.LR.Comm;
using UI = AlbeNex.LR.UI;
using Controller = AlbeNex.LR.Controller;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Internal class to reference core-based converting functions.
    /// </summary>
    internal static class AdviseStatusStateConverterExtension
    {
        /// <summary>
        /// Casts from core AdviseStatusState to API AdviseStatusState.
        /// </summary>
        public static AdviseStatusState ToAPI(this Core.AdviseStatusState val)
        {
            // The value is cast through its integer, so the API and core enums must keep the same
            // numeric values in the same order. An unmatched value passes through as an undefined
            // member and does not throw.
            return (AdviseStatusState)((int)val);
        }

        /// <summary>
        /// Casts from API AdviseStatusState to core AdviseStatusState.
        /// </summary>
        public static Core.AdviseStatusState ToInternal(this AdviseStatusState val)
        {
            return (Core.AdviseStatusState)((int)val);
        }
    }

    /// <summary>
    /// Internal class to reference core-based converting functions.
    /// </summary>
    internal static class AdviseStatusTestConverterExtension
    {
        /// <summary>
        /// Casts from core AdviseStatusTest to API AdviseStatusTest.
        /// </summary>
        public static AdviseStatusTest ToAPI(this UI.AdviseStatusTest val)
        {
            // The same integer cast applies here: the UI and API AdviseStatusTest numbering must
            // stay aligned.
            return (AdviseStatusTest)((int)val);
        }

        /// <summary>
        /// Casts from API AdviseStatusTest to core AdviseStatusTest.
        /// </summary>
        public static UI.AdviseStatusTest ToInternal(this AdviseStatusTest val)
        {
            return (UI.AdviseStatusTest)((int)val);
        }
    }

    /// <summary>
    /// Internal class to reference core-based converting and munging of EnvironmentalSensors.
    /// </summary>
    internal static class EnvironmentSensorExtension
    {
        /// <summary>
        /// The set is built once from the members of the enum, so it always contains every defined
        /// sensor. It is a shared mutable instance, so any caller of SensorSet can change it for
        /// all users.
        /// </summary>
        static HashSet<EnvironmentSensor> s_envSensorHashSet = new HashSet<EnvironmentSensor>(Enum.GetValues(typeof(EnvironmentSensor)).Cast<EnvironmentSensor>());

        /// <summary>
        /// Casts from core ClrEnvironment to API EnvironmentSensor.
        /// </summary>
        public static EnvironmentSensor ToAPI(this Core.ClrEnvironment val)
        {
            // This is a direct enum cast, so the API and core sensor values must match one for
            // one.
            return (EnvironmentSensor)val;
        }

        /// <summary>
        /// Casts from API EnvironmentSensor to core ClrEnvironment.
        /// </summary>
        public static Core.ClrEnvironment ToInternal(this EnvironmentSensor val)
        {
            return (Core.ClrEnvironment)val;
        }

        /// <summary>
        /// Returns a HashSet of all types of environmental sensors.
        /// </summary>
        public static HashSet<EnvironmentSensor> SensorSet { get { return s_envSensorHashSet; } }
    }

    /// <summary>
    /// Internal class to reference core-based converting functions.
    /// </summary>
    internal static class FirmwareReleaseTypeConverterExtension
    {
        /// <summary>
        /// Casts from core FirmwareReleaseType to API FirmwareReleaseType.
        /// </summary>
        public static FirmwareReleaseType ToAPI(this Core.FirmwareReleaseType val)
        {
            return (FirmwareReleaseType)((int)val);
        }

        /// <summary>
        /// Casts from API FirmwareReleaseType to core FirmwareReleaseType.
        /// </summary>
        public static Core.FirmwareReleaseType ToInternal(this FirmwareReleaseType val)
        {
            return (Core.FirmwareReleaseType)((int)val);
        }
    }

    /// <summary>
    /// Internal class to reference core-based converting functions.
    /// </summary>
    internal static class LaserTypeConverterExtension
    {
        /// <summary>
        /// Casts from core LaserType to API LaserType.
        /// </summary>
        public static LaserType ToAPI(this Core.LaserType val)
        {
            return (LaserType)((int)val);
        }

        /// <summary>
        /// Casts from API LaserType to core LaserType.
        /// </summary>
        public static Core.LaserType ToInternal(this LaserType val)
        {
            return (Core.LaserType)((int)val);
        }
    }

    /// <summary>
    /// Internal class to reference core-based converting functions.
    /// </summary>
    internal static class NotificationWarningLevelConverterExtension
    {
        /// <summary>
        /// Casts from core GeneralNotificationLevel to API NotificationWarningLevel.
        /// </summary>
        public static NotificationWarningLevel ToAPI(this Controller.GeneralNotificationLevel val)
        {
            // The API order is Error, Warning, Notice. The core enum must use the same integers,
            // or levels map to the wrong severity.
            return (NotificationWarningLevel)((int)val);
        }

        /// <summary>
        /// Casts from API NotificationWarningLevel to core GeneralNotificationLevel.
        /// </summary>
        public static Controller.GeneralNotificationLevel ToInternal(this NotificationWarningLevel val)
        {
            return (Controller.GeneralNotificationLevel)((int)val);
        }
    }

    /// <summary>
    /// Internal class to reference core-based converting functions.
    /// </summary>
    internal static class UserInteractionModeConverterExtension
    {
        /// <summary>
        /// Casts from core UserInteractionMode to API UserInteractionMode.
        /// </summary>
        public static UserInteractionMode ToAPI(this Core.UserInteractionMode val)
        {
            return (UserInteractionMode)((int)val);
        }

        /// <summary>
        /// Casts from API UserInteractionMode to core UserInteractionMode.
        /// </summary>
        public static Core.UserInteractionMode ToInternal(this UserInteractionMode val)
        {
            // Unlike the other converters, this one maps values by name. Any value not listed,
            // including an undefined integer, falls back to Tracker.
            switch (val)
            {
                case UserInteractionMode.Operator:
                    return Core.UserInteractionMode.Operator;
                case UserInteractionMode.Automation:
                    return Core.UserInteractionMode.Automation;
                case UserInteractionMode.DeviceManager:
                    return Core.UserInteractionMode.DeviceManager;
                case UserInteractionMode.FeatureManager:
                    return Core.UserInteractionMode.FeatureManager;
                case UserInteractionMode.TargetManager:
                    return Core.UserInteractionMode.TargetManager;
                default:
                    return Core.UserInteractionMode.Tracker;
            }
        }
    }
}
