namespace BriveVik.Easymap.Melrania.Customizing.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Melrania.Customizing.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Darstellung {
            get {
                return ResourceManager.GetString("Darstellung", resourceCulture);
            }
        }
        
        internal static string Farbe {
            get {
                return ResourceManager.GetString("Farbe", resourceCulture);
            }
        }
        
        internal static string Flaeche {
            get {
                return ResourceManager.GetString("Flaeche", resourceCulture);
            }
        }
        
        internal static string Gebiet {
            get {
                return ResourceManager.GetString("Gebiet", resourceCulture);
            }
        }
        
        internal static string Gebietsname {
            get {
                return ResourceManager.GetString("Gebietsname", resourceCulture);
            }
        }
        
        internal static string Statistik {
            get {
                return ResourceManager.GetString("Statistik", resourceCulture);
            }
        }
    }
}
