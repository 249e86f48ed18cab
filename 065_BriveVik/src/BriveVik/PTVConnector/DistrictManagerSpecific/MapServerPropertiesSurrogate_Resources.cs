/*
 * Gives typed access to a set of localized strings: a lazily built ResourceManager reads the
 * embedded resource set named below from this assembly. Each string property looks up the key
 * equal to its own name, using the culture held in Culture. MapServerPropertiesSurrogate names
 * this class as its default resource class and uses these same keys in its category and label
 * attributes, so a key renamed here or in the resource file must be renamed there too.
 */
namespace BriveVik.PTVConnector.DistrictManagerSpecific {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MapServerPropertiesSurrogate_Resources {
        
        /// <summary>
        /// Null until the first read of ResourceManager; after that it holds the one instance that
        /// every lookup reuses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null unless Culture is set, and a null culture makes GetString use the current UI
        /// culture of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MapServerPropertiesSurrogate_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Builds the manager on first use only; later reads return the cached instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The two string parts join into the full base name of the embedded resources.
                    // It has to match the manifest resource name in this assembly, or lookups
                    // throw a missing-manifest-resource exception.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.PTVConnector.DistrictManagerSpecific.MapServerPropertiesSurro" +
                            "gate_Resources", typeof(MapServerPropertiesSurrogate_Resources).Assembly);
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
            // Setting this changes the culture for every later lookup through this class, not for
            // one call; setting null goes back to the UI culture.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// GetString returns null when no culture along the fallback chain has the key.
        /// </summary>
        internal static string Allgemein {
            get {
                return ResourceManager.GetString("Allgemein", resourceCulture);
            }
        }
        
        internal static string Bildschirm {
            get {
                return ResourceManager.GetString("Bildschirm", resourceCulture);
            }
        }
        
        internal static string Druck {
            get {
                return ResourceManager.GetString("Druck", resourceCulture);
            }
        }
        
        internal static string Inhalt {
            get {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }
        
        internal static string KachelnAutomatischBerechnen {
            get {
                return ResourceManager.GetString("KachelnAutomatischBerechnen", resourceCulture);
            }
        }
        
        internal static string KachelnProSpalte {
            get {
                return ResourceManager.GetString("KachelnProSpalte", resourceCulture);
            }
        }
        
        internal static string KachelnProZeile {
            get {
                return ResourceManager.GetString("KachelnProZeile", resourceCulture);
            }
        }
        
        internal static string Kachelung {
            get {
                return ResourceManager.GetString("Kachelung", resourceCulture);
            }
        }
        
        internal static string Karte {
            get {
                return ResourceManager.GetString("Karte", resourceCulture);
            }
        }
        
        internal static string Qualitaet {
            get {
                return ResourceManager.GetString("Qualitaet", resourceCulture);
            }
        }
    }
}
