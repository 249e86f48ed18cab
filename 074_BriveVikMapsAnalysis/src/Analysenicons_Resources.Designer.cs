namespace BriveVik.Maps.Analysis {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Wird von der StronglyTypedResourceBuilder automatisch von einem Tool wie ResGen oder Visual Studio generiert.)
    // Durch Verändern der Datei ".ResX" und Neuausführen von ResGen mit der /str-Option (oder neu Erstellen des VS-Projekts).
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Analysenicons_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Analysenicons_Resources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Analysenicons_Resources", typeof(Analysenicons_Resources).Assembly);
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

        internal static System.Drawing.Bitmap bigicon_beziehungen_differenziert
        {
            get
            {
                object obj = ResourceManager.GetObject("bigicon_beziehungen_differenziert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mediumicon_beziehungen_differenziert
        {
            get
            {
                object obj = ResourceManager.GetObject("mediumicon_beziehungen_differenziert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string BeziehungenXaml {
            get {
                return ResourceManager.GetString("BeziehungenXaml", resourceCulture);
            }
        }
        
        public static string BostonGridXaml {
            get {
                return ResourceManager.GetString("BostonGridXaml", resourceCulture);
            }
        }
        
        public static string DatenabhaengigeGebietstexteXaml {
            get {
                return ResourceManager.GetString("DatenabhaengigeGebietstexteXaml", resourceCulture);
            }
        }
        
        public static string DatengebirgeXaml {
            get {
                return ResourceManager.GetString("DatengebirgeXaml", resourceCulture);
            }
        }
        
        public static string DiagrammeXaml {
            get {
                return ResourceManager.GetString("DiagrammeXaml", resourceCulture);
            }
        }
        
        public static string ErreichbarkeitszonenXaml {
            get {
                return ResourceManager.GetString("ErreichbarkeitszonenXaml", resourceCulture);
            }
        }
        
        public static string FlaechenfaerbungXaml {
            get {
                return ResourceManager.GetString("FlaechenfaerbungXaml", resourceCulture);
            }
        }
        
        public static string FlaechenschraffurXaml {
            get {
                return ResourceManager.GetString("FlaechenschraffurXaml", resourceCulture);
            }
        }
        
        public static string HeatmapXaml {
            get {
                return ResourceManager.GetString("HeatmapXaml", resourceCulture);
            }
        }
        
        public static string LinienXaml {
            get {
                return ResourceManager.GetString("LinienXaml", resourceCulture);
            }
        }
        
        public static string RasterXaml {
            get {
                return ResourceManager.GetString("RasterXaml", resourceCulture);
            }
        }
        
        public static string SymboleEinheitlichXaml {
            get {
                return ResourceManager.GetString("SymboleEinheitlichXaml", resourceCulture);
            }
        }
        
        public static string SymboleXaml {
            get {
                return ResourceManager.GetString("SymboleXaml", resourceCulture);
            }
        }
        
        public static string TexteXaml {
            get {
                return ResourceManager.GetString("TexteXaml", resourceCulture);
            }
        }
        
        public static string UmkreiseXaml {
            get {
                return ResourceManager.GetString("UmkreiseXaml", resourceCulture);
            }
        }
    }
}
