namespace BriveVik.Easymap.App.DataBinding {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DataBinding_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DataBinding_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.DataBinding.DataBinding_Resources", typeof(DataBinding_Resources).Assembly);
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
        
        internal static string EditFilterCaption {
            get {
                return ResourceManager.GetString("EditFilterCaption", resourceCulture);
            }
        }
        
        internal static string EditFilterDescription {
            get {
                return ResourceManager.GetString("EditFilterDescription", resourceCulture);
            }
        }
        
        internal static string FehlerBeimDynamischenBinden {
            get {
                return ResourceManager.GetString("FehlerBeimDynamischenBinden", resourceCulture);
            }
        }
        
        internal static string FehlerBeimSpeichern772 {
            get {
                return ResourceManager.GetString("FehlerBeimSpeichern772", resourceCulture);
            }
        }
        
        internal static string FilterAnalyse {
            get {
                return ResourceManager.GetString("FilterAnalyse", resourceCulture);
            }
        }
    }
}
