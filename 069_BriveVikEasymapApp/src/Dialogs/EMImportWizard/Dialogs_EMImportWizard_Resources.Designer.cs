namespace BriveVik.Easymap.App.Dialogs.EMImportWizard {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Dialogs_EMImportWizard_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Dialogs_EMImportWizard_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Dialogs.EMImportWizard.Dialogs_EMImportWizard_Resources", typeof(Dialogs_EMImportWizard_Resources).Assembly);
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
        
        internal static string DieTabelleKannNichtGelesenWerden {
            get {
                return ResourceManager.GetString("DieTabelleKannNichtGelesenWerden", resourceCulture);
            }
        }
        
        internal static string DieVorschauKonnteNichtAbgerufenWerden {
            get {
                return ResourceManager.GetString("DieVorschauKonnteNichtAbgerufenWerden", resourceCulture);
            }
        }
        
        internal static string Datenimport {
            get {
                return ResourceManager.GetString("Datenimport", resourceCulture);
            }
        }
        
        internal static string ErrApplicationNotInstalled {
            get {
                return ResourceManager.GetString("ErrApplicationNotInstalled", resourceCulture);
            }
        }
    }
}
