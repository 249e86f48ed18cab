namespace BriveVik.Easymap.Aggregation.Commands.Internal {
    using System.Data;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Text;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Maps.Providers;
    using BriveVik.Data.Aggregation;
    using BriveVik.Common.Conversion;
    using BriveVik.Maps.Aggregation.Algorithms;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Commands_Internal_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Commands_Internal_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.Commands.Internal.Commands_Internal_Resources", typeof(Commands_Internal_Resources).Assembly);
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

        internal static string AnzahlBausteine {
            get {
                return ResourceManager.GetString("AnzahlBausteine", resourceCulture);
            }
        }
        
        internal static string AnzahlGrundbausteine {
            get {
                return ResourceManager.GetString("AnzahlGrundbausteine", resourceCulture);
            }
        }

        internal static string EindeutigerSchluessel {
            get {
                return ResourceManager.GetString("EindeutigerSchluessel", resourceCulture);
            }
        }
        
        internal static string KeinOptimierungszielVoronoizuordnung {
            get {
                return ResourceManager.GetString("KeinOptimierungszielVoronoizuordnung", resourceCulture);
            }
        }
        
        internal static string NullWert {
            get {
                return ResourceManager.GetString("NullWert", resourceCulture);
            }
        }
        
        internal static string SpalteMitNummern {
            get {
                return ResourceManager.GetString("SpalteMitNummern", resourceCulture);
            }
        }
    }
}
