namespace BriveVik.Easymap.App.ControlUI {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ControlUI_AnalyseLayer_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlUI_AnalyseLayer_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.ControlUI.ControlUI_AnalyseLayer_Resources", typeof(ControlUI_AnalyseLayer_Resources).Assembly);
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
        
        internal static string CommandRebuildResultTableCaption {
            get {
                return ResourceManager.GetString("CommandRebuildResultTableCaption", resourceCulture);
            }
        }
        
        internal static string Datengrundlage {
            get {
                return ResourceManager.GetString("Datengrundlage", resourceCulture);
            }
        }
        
        internal static string ErgebnistabelleAnzeigen {
            get {
                return ResourceManager.GetString("ErgebnistabelleAnzeigen", resourceCulture);
            }
        }
        
        internal static string ErgebnistabelleSchliessen {
            get {
                return ResourceManager.GetString("ErgebnistabelleSchliessen", resourceCulture);
            }
        }
        
        internal static string IgnoreFilter {
            get {
                return ResourceManager.GetString("IgnoreFilter", resourceCulture);
            }
        }
        
        internal static string UmwandlungNichtMoeglich {
            get {
                return ResourceManager.GetString("UmwandlungNichtMoeglich", resourceCulture);
            }
        }
        
        internal static string UndoOeffnen {
            get {
                return ResourceManager.GetString("UndoOeffnen", resourceCulture);
            }
        }
        
        internal static string UndoSchliessen {
            get {
                return ResourceManager.GetString("UndoSchliessen", resourceCulture);
            }
        }
    }
}
