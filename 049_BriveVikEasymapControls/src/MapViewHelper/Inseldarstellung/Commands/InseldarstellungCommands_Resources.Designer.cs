namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]    
    internal class InseldarstellungCommands_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal InseldarstellungCommands_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.InseldarstellungCommands_Resources", typeof(InseldarstellungCommands_Resources).Assembly);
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
        
        internal static string Inseldarstellung0FreiDefiniertFreihand {
            get {
                return ResourceManager.GetString("Inseldarstellung0FreiDefiniertFreihand", resourceCulture);
            }
        }
        
        internal static string Inseldarstellung0FreiDefiniertKreis {
            get {
                return ResourceManager.GetString("Inseldarstellung0FreiDefiniertKreis", resourceCulture);
            }
        }
        
        internal static string Inseldarstellung0FreiDefiniertRechteck {
            get {
                return ResourceManager.GetString("Inseldarstellung0FreiDefiniertRechteck", resourceCulture);
            }
        }
        
        internal static string Inseldarstellung0NachListe {
            get {
                return ResourceManager.GetString("Inseldarstellung0NachListe", resourceCulture);
            }
        }
        
        internal static string InseldarstellungNurCaptionFreiDefiniertFreihand {
            get {
                return ResourceManager.GetString("InseldarstellungNurCaptionFreiDefiniertFreihand", resourceCulture);
            }
        }
        
        internal static string InseldarstellungNurCaptionFreiDefiniertKreis {
            get {
                return ResourceManager.GetString("InseldarstellungNurCaptionFreiDefiniertKreis", resourceCulture);
            }
        }
        
        internal static string InseldarstellungNurCaptionFreiDefiniertRechteck {
            get {
                return ResourceManager.GetString("InseldarstellungNurCaptionFreiDefiniertRechteck", resourceCulture);
            }
        }
    }
}
