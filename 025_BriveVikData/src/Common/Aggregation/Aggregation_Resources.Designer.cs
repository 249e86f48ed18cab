namespace BriveVik.Data.Common.Aggregation {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Aggregation_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Aggregation_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Data.Common.Aggregation.Aggregation_Resources", typeof(Aggregation_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Anzahl {
            get {
                return ResourceManager.GetString("Anzahl", resourceCulture);
            }
        }
        
        public static string AnzahlRecords {
            get {
                return ResourceManager.GetString("AnzahlRecords", resourceCulture);
            }
        }
        
        public static string AnzahlWerte {
            get {
                return ResourceManager.GetString("AnzahlWerte", resourceCulture);
            }
        }
        
        public static string CountDistinct {
            get {
                return ResourceManager.GetString("CountDistinct", resourceCulture);
            }
        }
        
        public static string Durchschnitt {
            get {
                return ResourceManager.GetString("Durchschnitt", resourceCulture);
            }
        }
        
        public static string ErsterWert {
            get {
                return ResourceManager.GetString("ErsterWert", resourceCulture);
            }
        }
        
        public static string HaeufigsterWert {
            get {
                return ResourceManager.GetString("HaeufigsterWert", resourceCulture);
            }
        }
        
        public static string LetzterWert {
            get {
                return ResourceManager.GetString("LetzterWert", resourceCulture);
            }
        }
        
        public static string Liste {
            get {
                return ResourceManager.GetString("Liste", resourceCulture);
            }
        }
        
        public static string ListeKommaSepariert {
            get {
                return ResourceManager.GetString("ListeKommaSepariert", resourceCulture);
            }
        }
        
        public static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        public static string Median {
            get {
                return ResourceManager.GetString("Median", resourceCulture);
            }
        }
        
        public static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        public static string Summe {
            get {
                return ResourceManager.GetString("Summe", resourceCulture);
            }
        }
    }
}
