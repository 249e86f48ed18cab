/*
 * Gives typed access to the localized strings of the assignment code. Each static property looks
 * up one key through a single ResourceManager, created on first use, with the culture held in
 * Culture. AssignmentHelper reads Zuordnung, ZuordnungAZuB and AktualisierenDerTabellen from here
 * for undo captions and progress messages.
 */
using System.Text;

namespace BriveVik.Easymap.Aggregation.Assignment
{
    #pragma warning disable
    
    
    /// <summary>
    /// Internal, so only this assembly reads these strings; the debugger treats the members as
    /// non-user code and steps over them.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Assignment_Resources {
        
        /// <summary>
        /// Created on the first read of ResourceManager and reused by every property afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until Culture is set; with null, GetString falls back to the current UI culture of
        /// the thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Assignment_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the name of the embedded resource in this assembly,
                    // or lookups fail with MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.Assignment.Assignment_Resources", typeof(Assignment_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the lookup culture for all properties of this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // The field is static, so a culture set here changes the language of every string read
            // afterwards, for all callers.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property looks up its key on every access without caching the text; a key missing
        /// from the resources yields null.
        /// </summary>
        internal static string AktualisierenDerTabellen {
            get {
                return ResourceManager.GetString("AktualisierenDerTabellen", resourceCulture);
            }
        }
        
        internal static string AutomatischeAenderungenZurHerstellungDerIntegritaet {
            get {
                return ResourceManager.GetString("AutomatischeAenderungenZurHerstellungDerIntegritaet", resourceCulture);
            }
        }
        
        internal static string FmtFrageMarkierteSelektierteUnterschiedlichZuordnen {
            get {
                return ResourceManager.GetString("FmtFrageMarkierteSelektierteUnterschiedlichZuordnen", resourceCulture);
            }
        }
        
        internal static string HintZusaetzlichZuordnen {
            get {
                return ResourceManager.GetString("HintZusaetzlichZuordnen", resourceCulture);
            }
        }
        
        internal static string MarkierungZuordnen {
            get {
                return ResourceManager.GetString("MarkierungZuordnen", resourceCulture);
            }
        }
        
        internal static string N_AenderungenDerGebietsnummer {
            get {
                return ResourceManager.GetString("N_AenderungenDerGebietsnummer", resourceCulture);
            }
        }
        
        internal static string PluralMarkierte {
            get {
                return ResourceManager.GetString("PluralMarkierte", resourceCulture);
            }
        }
        
        internal static string PluralSelektierte {
            get {
                return ResourceManager.GetString("PluralSelektierte", resourceCulture);
            }
        }
        
        internal static string UebertragenDerZuordnung {
            get {
                return ResourceManager.GetString("UebertragenDerZuordnung", resourceCulture);
            }
        }
        
        internal static string UMSCHALTENDrueckenFuerMehrfachzuordnung {
            get {
                return ResourceManager.GetString("UMSCHALTENDrueckenFuerMehrfachzuordnung", resourceCulture);
            }
        }
        
        internal static string zAusgewählte {
            get {
                return ResourceManager.GetString("zAusgewählte", resourceCulture);
            }
        }
        
        internal static string zMarkierte {
            get {
                return ResourceManager.GetString("zMarkierte", resourceCulture);
            }
        }
        
        /// <summary>
        /// Combined with a colon and the two structure captions to build the undo caption of an
        /// assignment.
        /// </summary>
        internal static string Zuordnung {
            get {
                return ResourceManager.GetString("Zuordnung", resourceCulture);
            }
        }
        
        /// <summary>
        /// Passed to String.Format with the base layer caption and the structure caption as
        /// arguments 0 and 1; a placeholder with a higher index would make that call throw
        /// FormatException.
        /// </summary>
        internal static string ZuordnungAZuB {
            get {
                return ResourceManager.GetString("ZuordnungAZuB", resourceCulture);
            }
        }
        
        internal static string ZuordnungNichtMoeglich {
            get {
                return ResourceManager.GetString("ZuordnungNichtMoeglich", resourceCulture);
            }
        }
        
        internal static string ZuordnungstabelleSchreibgeschuetzt {
            get {
                return ResourceManager.GetString("ZuordnungstabelleSchreibgeschuetzt", resourceCulture);
            }
        }
    }
    #pragma warning restore
}
