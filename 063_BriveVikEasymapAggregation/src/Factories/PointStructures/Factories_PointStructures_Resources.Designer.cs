#pragma warning disable 1591

namespace BriveVik.Easymap.Aggregation.Factories.PointStructures {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Factories_PointStructures_Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Factories_PointStructures_Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.Factories.PointStructures.Factories_PointSt" +
                            "ructures_Resources", typeof(Factories_PointStructures_Resources).Assembly);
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

        /// <summary>
        ///   Looks up a localized string similar to Latitude.
        /// </summary>
        internal static string BreitengradLAT {
            get {
                return ResourceManager.GetString("BreitengradLAT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Punkte.
        /// </summary>
        internal static string DefPointPlural {
            get {
                return ResourceManager.GetString("DefPointPlural", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Punkt.
        /// </summary>
        internal static string DefPointSingular {
            get {
                return ResourceManager.GetString("DefPointSingular", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Longitude.
        /// </summary>
        internal static string LaengengradLON {
            get {
                return ResourceManager.GetString("LaengengradLON", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nummer.
        /// </summary>
        internal static string Nummer {
            get {
                return ResourceManager.GetString("Nummer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rohdaten.
        /// </summary>
        internal static string Rohdaten {
            get {
                return ResourceManager.GetString("Rohdaten", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Standardsymbol für Kundenstandorte.
        /// </summary>
        internal static string StandardsymbolFuerKundenstandorte {
            get {
                return ResourceManager.GetString("StandardsymbolFuerKundenstandorte", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
