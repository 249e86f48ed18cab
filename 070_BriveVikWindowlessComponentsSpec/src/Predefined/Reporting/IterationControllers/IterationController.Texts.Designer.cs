namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class IterationController_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IterationController_Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControlle" +
                            "rs.IterationController_Resources", typeof(IterationController_Resources).Assembly);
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
        ///   looks up a "Gebietsname" string similar to "Gebietsname".
        /// </summary>
        internal static string Gebietsname {
            get {
                return ResourceManager.GetString("Gebietsname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   looks up a "Gebietsnummer" string similar to "Gebietsnummer".
        /// </summary>
        internal static string Gebietsnummer {
            get {
                return ResourceManager.GetString("Gebietsnummer", resourceCulture);
            }
        }

        /// <summary>
        ///   looks up a "Gesamte Reportseite" string similar to "Gesamte Reportseite".
        /// </summary>
        internal static string GesamteReportseite {
            get {
                return ResourceManager.GetString("GesamteReportseite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   looks up a "{0} und {1}" string similar to "{0} und {1}".
        /// </summary>
        internal static string Und {
            get {
                return ResourceManager.GetString("Und", resourceCulture);
            }
        }
        
        /// <summary>
        ///   looks up a "Ungefilterte Reportseite" string similar to "Ungefilterte Reportseite".
        /// </summary>
        internal static string UngefilterteReportseite {
            get {
                return ResourceManager.GetString("UngefilterteReportseite", resourceCulture);
            }
        }
    }
}
