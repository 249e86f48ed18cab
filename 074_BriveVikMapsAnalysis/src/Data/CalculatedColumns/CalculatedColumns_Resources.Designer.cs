namespace BriveVik.Maps.Analysis.Data.CalculatedColumns {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Nachschlagen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der Option /str erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CalculatedColumns_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CalculatedColumns_Resources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Data.CalculatedColumns.CalculatedColumns_Resources", typeof(CalculatedColumns_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzahl Elemente in Gebietsebene ähnelt.
        /// </summary>
        public static string AnzahlElementeInDefCaption {
            get {
                return ResourceManager.GetString("AnzahlElementeInDefCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bezug ähnelt.
        /// </summary>
        public static string Bezug {
            get {
                return ResourceManager.GetString("Bezug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Breitengrad ähnelt.
        /// </summary>
        public static string Breitengrad {
            get {
                return ResourceManager.GetString("Breitengrad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ebene ähnelt.
        /// </summary>
        public static string Ebene {
            get {
                return ResourceManager.GetString("Ebene", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mehrdeutig ähnelt.
        /// </summary>
        public static string ErrMehrdeutig {
            get {
                return ResourceManager.GetString("ErrMehrdeutig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gebietsebene ähnelt.
        /// </summary>
        public static string Gebietsebene {
            get {
                return ResourceManager.GetString("Gebietsebene", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Karte ähnelt.
        /// </summary>
        public static string Karte {
            get {
                return ResourceManager.GetString("Karte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Längengrad ähnelt.
        /// </summary>
        public static string Laengengrad {
            get {
                return ResourceManager.GetString("Laengengrad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Liegt in ähnelt.
        /// </summary>
        public static string LiegtInDefCaption {
            get {
                return ResourceManager.GetString("LiegtInDefCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Koordinaten für Geokodierung ähnelt.
        /// </summary>
        public static string RepresentativePointColumn {
            get {
                return ResourceManager.GetString("RepresentativePointColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schlüsselspalte ähnelt.
        /// </summary>
        public static string Schluesselspalte {
            get {
                return ResourceManager.GetString("Schluesselspalte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbol ähnelt.
        /// </summary>
        public static string Schluesselspalte_Symbol {
            get {
                return ResourceManager.GetString("Schluesselspalte_Symbol", resourceCulture);
            }
        }
    }
}
