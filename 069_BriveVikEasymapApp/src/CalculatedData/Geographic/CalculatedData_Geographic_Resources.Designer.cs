namespace BriveVik.Easymap.App.CalculatedData.Geographic {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CalculatedData_Geographic_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CalculatedData_Geographic_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.CalculatedData.Geographic.CalculatedData_Geographic_Resources", typeof(CalculatedData_Geographic_Resources).Assembly);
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
        
        internal static string Analyse {
            get {
                return ResourceManager.GetString("Analyse", resourceCulture);
            }
        }
        
        internal static string AnzahlElementeInColumnDefCaption {
            get {
                return ResourceManager.GetString("AnzahlElementeInColumnDefCaption", resourceCulture);
            }
        }
        
        internal static string AnzahlElementeInSpalteEditorDescription {
            get {
                return ResourceManager.GetString("AnzahlElementeInSpalteEditorDescription", resourceCulture);
            }
        }
        
        internal static string AnzahlElementeInSpalteEditorTitle {
            get {
                return ResourceManager.GetString("AnzahlElementeInSpalteEditorTitle", resourceCulture);
            }
        }
        
        internal static string EditAnzahlElemsPage1Descr {
            get {
                return ResourceManager.GetString("EditAnzahlElemsPage1Descr", resourceCulture);
            }
        }
        
        internal static string EditAnzahlElemsPage2Descr {
            get {
                return ResourceManager.GetString("EditAnzahlElemsPage2Descr", resourceCulture);
            }
        }
        
        internal static string ErrAnzahlElementeIn {
            get {
                return ResourceManager.GetString("ErrAnzahlElementeIn", resourceCulture);
            }
        }
        
        internal static string ErrAnzahlElementeIn2 {
            get {
                return ResourceManager.GetString("ErrAnzahlElementeIn2", resourceCulture);
            }
        }
        
        internal static string LabelGeocoderKarte {
            get {
                return ResourceManager.GetString("LabelGeocoderKarte", resourceCulture);
            }
        }
        
        internal static string LabelGeocoderTabelle {
            get {
                return ResourceManager.GetString("LabelGeocoderTabelle", resourceCulture);
            }
        }
        
        internal static string LiegtInErrNoLayer {
            get {
                return ResourceManager.GetString("LiegtInErrNoLayer", resourceCulture);
            }
        }
        
        internal static string LiegtInGebietColumnDefCaption {
            get {
                return ResourceManager.GetString("LiegtInGebietColumnDefCaption", resourceCulture);
            }
        }
        
        internal static string LiegtInSpalte {
            get {
                return ResourceManager.GetString("LiegtInSpalte", resourceCulture);
            }
        }
        
        internal static string PageCaptionGebietsebene {
            get {
                return ResourceManager.GetString("PageCaptionGebietsebene", resourceCulture);
            }
        }
        
        internal static string PageCaptionPosition {
            get {
                return ResourceManager.GetString("PageCaptionPosition", resourceCulture);
            }
        }
        
        internal static string PageLiegtInGebietsebeneDescription {
            get {
                return ResourceManager.GetString("PageLiegtInGebietsebeneDescription", resourceCulture);
            }
        }
        
        internal static string PageLiegtInPositionDescription {
            get {
                return ResourceManager.GetString("PageLiegtInPositionDescription", resourceCulture);
            }
        }
        
        internal static string TitleAnzahlElemente {
            get {
                return ResourceManager.GetString("TitleAnzahlElemente", resourceCulture);
            }
        }
        
        internal static string Symbole {
            get {
                return ResourceManager.GetString("Symbole", resourceCulture);
            }
        }
    }
}
