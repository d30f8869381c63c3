namespace AlbeNex.LR.QnxOsInstallerTKPlugIn.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the strings in Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AlbeNex.LR.QnxOsInstallerTKPlugIn.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string QnxOsInstaller {
            get {
                return ResourceManager.GetString("QnxOsInstaller", resourceCulture);
            }
        }
    }
}
