namespace BriveVik.Easymap.App {
    /// <summary>
    ///   A strongly-typed resource class of the global settings (texts of the settings grid and
    ///   their messages), in the form of the other resource classes of this part. Its manifest
    ///   resource is "BriveVik.Easymap.App.GlobalSettings_Resources".
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GlobalSettings_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal GlobalSettings_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.GlobalSettings_Resources", typeof(GlobalSettings_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        internal static string DeleteGeocoderCache {
            get {
                return ResourceManager.GetString("DeleteGeocoderCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es ist kein XPS-Drucker installiert. ähnelt.
        /// </summary>
        internal static string ErrKeinXpsDrucker {
            get {
                return ResourceManager.GetString("ErrKeinXpsDrucker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die maximale Anzahl der Klassen ist ungültig. ähnelt.
        /// </summary>
        internal static string ErrorMaxKlassen {
            get {
                return ResourceManager.GetString("ErrorMaxKlassen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler ähnelt.
        /// </summary>
        internal static string GenericErrorText {
            get {
                return ResourceManager.GetString("GenericErrorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Änderung wird nach einem Neustart des Programms wirksam. ähnelt.
        /// </summary>
        internal static string MsgChangeRestart {
            get {
                return ResourceManager.GetString("MsgChangeRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nicht verfügbar ähnelt.
        /// </summary>
        internal static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eine hohe Anzahl von Klassen kann die Darstellung verlangsamen. ähnelt.
        /// </summary>
        internal static string WarningMaxKlassen {
            get {
                return ResourceManager.GetString("WarningMaxKlassen", resourceCulture);
            }
        }
    }
}
