namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GeocodeExpression_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GeocodeExpression_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper.GeocodeExpression_Resources", typeof(GeocodeExpression_Resources).Assembly);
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
        
        internal static string Adressbestandteile {
            get {
                return ResourceManager.GetString("Adressbestandteile", resourceCulture);
            }
        }
        
        internal static string Cat_Anbieter {
            get {
                return ResourceManager.GetString("Cat_Anbieter", resourceCulture);
            }
        }
        
        internal static string EinheitlichesLand {
            get {
                return ResourceManager.GetString("EinheitlichesLand", resourceCulture);
            }
        }
        
        internal static string ErrFmtAAngeben {
            get {
                return ResourceManager.GetString("ErrFmtAAngeben", resourceCulture);
            }
        }
        
        internal static string ErrFmtAoderBAngeben {
            get {
                return ResourceManager.GetString("ErrFmtAoderBAngeben", resourceCulture);
            }
        }
        
        internal static string ErrFmtWennADannBAngeben {
            get {
                return ResourceManager.GetString("ErrFmtWennADannBAngeben", resourceCulture);
            }
        }
        
        internal static string Hausnummer {
            get {
                return ResourceManager.GetString("Hausnummer", resourceCulture);
            }
        }
        
        internal static string Land {
            get {
                return ResourceManager.GetString("Land", resourceCulture);
            }
        }
        
        internal static string LandInSpalte {
            get {
                return ResourceManager.GetString("LandInSpalte", resourceCulture);
            }
        }
        
        internal static string MinimumResultQuality {
            get {
                return ResourceManager.GetString("MinimumResultQuality", resourceCulture);
            }
        }
        
        internal static string Quality {
            get {
                return ResourceManager.GetString("Quality", resourceCulture);
            }
        }
        
        internal static string Ortschaft {

            get {
                return ResourceManager.GetString("Ortschaft", resourceCulture);
            }
        }
        
        internal static string Postleitzahl {
            get {
                return ResourceManager.GetString("Postleitzahl", resourceCulture);
            }
        }
        
        internal static string Strasse {
            get {
                return ResourceManager.GetString("Strasse", resourceCulture);
            }
        }
        
        internal static string UnterschiedlicheEinstellungen {
            get {
                return ResourceManager.GetString("UnterschiedlicheEinstellungen", resourceCulture);
            }
        }
    }
}
