namespace AlbeNex.LR.Core5.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("AlbeNex.LR.Core5.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string InvalidArgument {
            get { return ResourceManager.GetString("InvalidArgument", resourceCulture); }
        }
    }
}
