namespace LicenseManager.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LicenseManager.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>
        ///   Looks up a localized string similar to {0} Lizenzverwaltung.
        /// </summary>
        internal static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Geben Sie die Seriennummer Ihrer Lizenz ein..
        /// </summary>
        internal static string EnterLicenseDescription {
            get {
                return ResourceManager.GetString("EnterLicenseDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lizenz eingeben.
        /// </summary>
        internal static string EnterLicenseTitle {
            get {
                return ResourceManager.GetString("EnterLicenseTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die Lizenz konnte nicht geändert werden..
        /// </summary>
        internal static string ErrInitializeLicense {
            get {
                return ResourceManager.GetString("ErrInitializeLicense", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die Lizenz konnte nicht geladen werden..
        /// </summary>
        internal static string ErrLoadLicense {
            get {
                return ResourceManager.GetString("ErrLoadLicense", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ihre Lizenz.
        /// </summary>
        internal static string LicenseSummaryTitle {
            get {
                return ResourceManager.GetString("LicenseSummaryTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Einzelplatzlizenz.
        /// </summary>
        internal static string lblLocalLicense {
            get {
                return ResourceManager.GetString("lblLocalLicense", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Netzwerklizenz.
        /// </summary>
        internal static string lblNetworkLicense {
            get {
                return ResourceManager.GetString("lblNetworkLicense", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to unbegrenzt.
        /// </summary>
        internal static string lblNever {
            get {
                return ResourceManager.GetString("lblNever", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Onlinelizenz.
        /// </summary>
        internal static string lblOnlineLicense {
            get {
                return ResourceManager.GetString("lblOnlineLicense", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Seriennummer:.
        /// </summary>
        internal static string lblSerial {
            get {
                return ResourceManager.GetString("lblSerial", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Testversion (keine Lizenz installiert).
        /// </summary>
        internal static string lblTrial {
            get {
                return ResourceManager.GetString("lblTrial", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Soll die Lizenz von diesem Rechner entfernt werden?.
        /// </summary>
        internal static string QuestionRemoveLicense {
            get {
                return ResourceManager.GetString("QuestionRemoveLicense", resourceCulture);
            }
        }
    }
}
