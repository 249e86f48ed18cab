namespace BriveVik.Maps.Analysis.Layers
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0"), DebuggerNonUserCode()]
    internal class SymbolAnalysisLayer_Resources {
        
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal SymbolAnalysisLayer_Resources() {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager(("BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer_Resources" +
                                ""), typeof(SymbolAnalysisLayer_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AllSymbols {
            get {
                return ResourceManager.GetString("AllSymbols", resourceCulture);
            }
        }
        
        internal static string OriginalpositionenWiederherstellen {
            get {
                return ResourceManager.GetString("OriginalpositionenWiederherstellen", resourceCulture);
            }
        }
        
        internal static string OriginalzustandWiederherstellen {
            get {
                return ResourceManager.GetString("OriginalzustandWiederherstellen", resourceCulture);
            }
        }
        
        internal static string Symbolanalyse {
            get {
                return ResourceManager.GetString("Symbolanalyse", resourceCulture);
            }
        }
    }
}
