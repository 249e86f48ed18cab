namespace BriveVik.WindowlessComponents
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class WindowlessZoomableContainer_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WindowlessZoomableContainer_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.WindowlessZoomableContainer_Resources", typeof(WindowlessZoomableContainer_Resources).Assembly);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die AllenEbenen einpassen ähnelt.
        /// </summary>
        internal static string AlleEbenenEinpassen {
            get {
                return ResourceManager.GetString("AlleEbenenEinpassen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0} - Ausschnittsänderung ähnelt.
        /// </summary>
        internal static string Fmt_AusschnittsaenderungIn_0_ {
            get {
                return ResourceManager.GetString("Fmt_AusschnittsaenderungIn_0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Größe den Ebenen anpassen ähnelt.
        /// </summary>
        internal static string GroesseDenEbenenAnpassen {
            get {
                return ResourceManager.GetString("GroesseDenEbenenAnpassen", resourceCulture);
            }
        }
    }
}
