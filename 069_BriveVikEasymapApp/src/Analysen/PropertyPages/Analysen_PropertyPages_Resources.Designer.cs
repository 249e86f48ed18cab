namespace BriveVik.Easymap.App.Analysen.PropertyPages {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Analysen_PropertyPages_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Analysen_PropertyPages_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Analysen.PropertyPages.Analysen_PropertyPages_Resources", typeof(Analysen_PropertyPages_Resources).Assembly);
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
        
        internal static string Err_EinstellungenPruefen {
            get {
                return ResourceManager.GetString("Err_EinstellungenPruefen", resourceCulture);
            }
        }
        
        internal static string Cat_Sichtbarkeit {
            get {
                return ResourceManager.GetString("Cat_Sichtbarkeit", resourceCulture);
            }
        }
        
        internal static string Generell {
            get {
                return ResourceManager.GetString("Generell", resourceCulture);
            }
        }
        
        internal static string GroupExclusive {
            get {
                return ResourceManager.GetString("GroupExclusive", resourceCulture);
            }
        }
        
        internal static string GroupUniform {
            get {
                return ResourceManager.GetString("GroupUniform", resourceCulture);
            }
        }
        
        internal static string Kommentar {
            get {
                return ResourceManager.GetString("Kommentar", resourceCulture);
            }
        }
        
        internal static string Misc {
            get {
                return ResourceManager.GetString("Misc", resourceCulture);
            }
        }
        
        internal static string ShowInReportumgebung {
            get {
                return ResourceManager.GetString("ShowInReportumgebung", resourceCulture);
            }
        }
    }
}
