namespace AlbeNex.LR.Comm6.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlbeNex.LR.Comm6.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DefaultFTPUser {
            get {
                return ResourceManager.GetString("DefaultFTPUser", resourceCulture);
            }
        }
        
        internal static string DefaultPassword {
            get {
                return ResourceManager.GetString("DefaultPassword", resourceCulture);
            }
        }

        internal static string HostNameNotConnected {
            get {
                return ResourceManager.GetString("HostNameNotConnected", resourceCulture);
            }
        }
        
        internal static string HygroclipInvalidErrorAutomation {
            get {
                return ResourceManager.GetString("HygroclipInvalidErrorAutomation", resourceCulture);
            }
        }

        internal static string Timeout {
            get {
                return ResourceManager.GetString("Timeout", resourceCulture);
            }
        }
        
        internal static string TimeoutConnecting {
            get {
                return ResourceManager.GetString("TimeoutConnecting", resourceCulture);
            }
        }
        
        internal static string TimeoutOccurred {
            get {
                return ResourceManager.GetString("TimeoutOccurred", resourceCulture);
            }
        }

        internal static string UnknownVersion
        {
            get
            {
                return ResourceManager.GetString("UnknownVersion", resourceCulture);
            }
        }

        internal static string Unspecified {
            get {
                return ResourceManager.GetString("Unspecified", resourceCulture);
            }
        }
        
        internal static string UserCancel {
            get {
                return ResourceManager.GetString("UserCancel", resourceCulture);
            }
        }

        internal static string VersionCheckWarning {
            get {
                return ResourceManager.GetString("VersionCheckWarning", resourceCulture);
            }
        }

        internal static string VersionIncompatibility {
            get {
                return ResourceManager.GetString("VersionIncompatibility", resourceCulture);
            }
        }
        
        internal static string VersionIncompatibilityErrorUpdateCLRNETAutomation {
            get {
                return ResourceManager.GetString("VersionIncompatibilityErrorUpdateCLRNETAutomation", resourceCulture);
            }
        }
        
        internal static string VersionIncompatibilityErrorUpdateEmbeddedAutomation {
            get {
                return ResourceManager.GetString("VersionIncompatibilityErrorUpdateEmbeddedAutomation", resourceCulture);
            }
        }

        internal static string WrongHardwareTypeErr {
            get {
                return ResourceManager.GetString("WrongHardwareTypeErr", resourceCulture);
            }
        }
    }
}
