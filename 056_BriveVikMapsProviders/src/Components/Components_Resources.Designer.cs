namespace BriveVik.Maps.Providers.Components {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Components_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Components_Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Providers.Components.Components_Resources", typeof(Components_Resources).Assembly);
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
        
        internal static string Allgemein {
            get {
                return ResourceManager.GetString("Allgemein", resourceCulture);
            }
        }
        
        internal static string AnzahlGebiete {
            get {
                return ResourceManager.GetString("AnzahlGebiete", resourceCulture);
            }
        }
        
        internal static string Col_Hochwert_Caption {
            get {
                return ResourceManager.GetString("Col_Hochwert_Caption", resourceCulture);
            }
        }
        
        internal static string Col_Rechtswert_Caption {
            get {
                return ResourceManager.GetString("Col_Rechtswert_Caption", resourceCulture);
            }
        }
        
        internal static string Quelle {
            get {
                return ResourceManager.GetString("Quelle", resourceCulture);
            }
        }
    }
}
