namespace BriveVik.Easymap.App.Factories.WindowlessComponents {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Factories_WindowlessComponents_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Factories_WindowlessComponents_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Factories.WindowlessComponents.Factories_WindowlessComponents_Resources", typeof(Factories_WindowlessComponents_Resources).Assembly);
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
        
        internal static string Bezugsebene {
            get {
                return ResourceManager.GetString("Bezugsebene", resourceCulture);
            }
        }
        
        internal static string BezugsebeneDescription {
            get {
                return ResourceManager.GetString("BezugsebeneDescription", resourceCulture);
            }
        }
        
        internal static string Bezugskarte {
            get {
                return ResourceManager.GetString("Bezugskarte", resourceCulture);
            }
        }
        
        internal static string BezugskarteDescription {
            get {
                return ResourceManager.GetString("BezugskarteDescription", resourceCulture);
            }
        }
        
        internal static string ErrorInsertBeikarte {
            get {
                return ResourceManager.GetString("ErrorInsertBeikarte", resourceCulture);
            }
        }
        
        internal static string ErrorInsertGrenzlegende {
            get {
                return ResourceManager.GetString("ErrorInsertGrenzlegende", resourceCulture);
            }
        }
        
        internal static string ErrorInsertKmSkala {
            get {
                return ResourceManager.GetString("ErrorInsertKmSkala", resourceCulture);
            }
        }
        
        internal static string GrafikEinfuegen {
            get {
                return ResourceManager.GetString("GrafikEinfuegen", resourceCulture);
            }
        }
        
        internal static string InsertBeikarte {
            get {
                return ResourceManager.GetString("InsertBeikarte", resourceCulture);
            }
        }
        
        internal static string InsertGebietslegende {
            get {
                return ResourceManager.GetString("InsertGebietslegende", resourceCulture);
            }
        }
        
        internal static string InsertGrenzlegende {
            get {
                return ResourceManager.GetString("InsertGrenzlegende", resourceCulture);
            }
        }
        
        internal static string InsertKmSkala {
            get {
                return ResourceManager.GetString("InsertKmSkala", resourceCulture);
            }
        }
        
        internal static string WarnImageToLarge {
            get {
                return ResourceManager.GetString("WarnImageToLarge", resourceCulture);
            }
        }
    }
}
