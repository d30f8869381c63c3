namespace AlbeNex.LR.Comm5.Properties {
    using System;

    /// <summary>Strongly typed access to the strings in Resources.resx.</summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AlbeNex.LR.Comm5.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string HostNameNotConnected {
            get { return ResourceManager.GetString("HostNameNotConnected", resourceCulture); }
        }

        internal static string Timeout {
            get { return ResourceManager.GetString("Timeout", resourceCulture); }
        }

        internal static string TimeoutConnecting {
            get { return ResourceManager.GetString("TimeoutConnecting", resourceCulture); }
        }

        internal static string TimeoutOccurred {
            get { return ResourceManager.GetString("TimeoutOccurred", resourceCulture); }
        }

        internal static string Unspecified {
            get { return ResourceManager.GetString("Unspecified", resourceCulture); }
        }

        internal static string UserCancel {
            get { return ResourceManager.GetString("UserCancel", resourceCulture); }
        }

        internal static string VersionCheckWarning {
            get { return ResourceManager.GetString("VersionCheckWarning", resourceCulture); }
        }

        internal static string VersionIncompatibility {
            get { return ResourceManager.GetString("VersionIncompatibility", resourceCulture); }
        }

        internal static string WrongHardwareTypeErr {
            get { return ResourceManager.GetString("WrongHardwareTypeErr", resourceCulture); }
        }
    }
}
