namespace BriveVik.Easymap.App.CalculatedData {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CalculatedData_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CalculatedData_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.CalculatedData.CalculatedData_Resources", typeof(CalculatedData_Resources).Assembly);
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
        
        internal static string Addressgeokodierung {
            get {
                return ResourceManager.GetString("Addressgeokodierung", resourceCulture);
            }
        }
        
        internal static string Anfang {
            get {
                return ResourceManager.GetString("Anfang", resourceCulture);
            }
        }
        
        internal static string AnzahlElementeInXaml {
            get {
                return ResourceManager.GetString("AnzahlElementeInXaml", resourceCulture);
            }
        }
        
        internal static string Bearbeiten {
            get {
                return ResourceManager.GetString("Bearbeiten", resourceCulture);
            }
        }
        
        internal static string Breitengrad {
            get {
                return ResourceManager.GetString("Breitengrad", resourceCulture);
            }
        }
        
        internal static string DerWertKonnteNichtUmgewandeltWerden {
            get {
                return ResourceManager.GetString("DerWertKonnteNichtUmgewandeltWerden", resourceCulture);
            }
        }
        
        internal static string Eigenschaften {
            get {
                return ResourceManager.GetString("Eigenschaften", resourceCulture);
            }
        }
        
        internal static string EigenschaftenDerTeilstringspalte {
            get {
                return ResourceManager.GetString("EigenschaftenDerTeilstringspalte", resourceCulture);
            }
        }
        
        internal static string Ende {
            get {
                return ResourceManager.GetString("Ende", resourceCulture);
            }
        }
        
        internal static string Entfernung {
            get {
                return ResourceManager.GetString("Entfernung", resourceCulture);
            }
        }
        
        internal static string EntfernungXaml {
            get {
                return ResourceManager.GetString("EntfernungXaml", resourceCulture);
            }
        }
        
        internal static string ErrColumnTypeZahl {
            get {
                return ResourceManager.GetString("ErrColumnTypeZahl", resourceCulture);
            }
        }
        
        internal static string ErrReferenceKeyColumnNotFound {
            get {
                return ResourceManager.GetString("ErrReferenceKeyColumnNotFound", resourceCulture);
            }
        }
        
        internal static string ErrReferenceValueColumnNotFound {
            get {
                return ResourceManager.GetString("ErrReferenceValueColumnNotFound", resourceCulture);
            }
        }
        
        internal static string ErrReferencetableNotFound {
            get {
                return ResourceManager.GetString("ErrReferencetableNotFound", resourceCulture);
            }
        }
        
        internal static string ExpressionColumnDescription {
            get {
                return ResourceManager.GetString("ExpressionColumnDescription", resourceCulture);
            }
        }
        
        internal static string ExpressionColumnTitle {
            get {
                return ResourceManager.GetString("ExpressionColumnTitle", resourceCulture);
            }
        }
        
        internal static string Koordinatentransformation {
            get {
                return ResourceManager.GetString("Koordinatentransformation", resourceCulture);
            }
        }
        
        internal static string KoordinatentransformationCaption {
            get {
                return ResourceManager.GetString("KoordinatentransformationCaption", resourceCulture);
            }
        }
        
        internal static string KoordinatentransformationDescription {
            get {
                return ResourceManager.GetString("KoordinatentransformationDescription", resourceCulture);
            }
        }
        
        internal static string KoordinatentransformationTitle {
            get {
                return ResourceManager.GetString("KoordinatentransformationTitle", resourceCulture);
            }
        }
        
        internal static string KoordinatentransformationXaml {
            get {
                return ResourceManager.GetString("KoordinatentransformationXaml", resourceCulture);
            }
        }
        
        internal static string KoordinatentransformationY1 {
            get {
                return ResourceManager.GetString("KoordinatentransformationY1", resourceCulture);
            }
        }
        
        internal static string LiegtInXaml {
            get {
                return ResourceManager.GetString("LiegtInXaml", resourceCulture);
            }
        }
        
        internal static string Längengrad {
            get {
                return ResourceManager.GetString("Längengrad", resourceCulture);
            }
        }
        
        internal static string NachschlagespalteXaml {
            get {
                return ResourceManager.GetString("NachschlagespalteXaml", resourceCulture);
            }
        }
        
        internal static string ReferenceColumnCaption {
            get {
                return ResourceManager.GetString("ReferenceColumnCaption", resourceCulture);
            }
        }
        
        internal static string ReferenceColumnEditorDescription {
            get {
                return ResourceManager.GetString("ReferenceColumnEditorDescription", resourceCulture);
            }
        }
        
        internal static string Referenzspalte {
            get {
                return ResourceManager.GetString("Referenzspalte", resourceCulture);
            }
        }
        
        internal static string Score {
            get {
                return ResourceManager.GetString("Score", resourceCulture);
            }
        }
        
        internal static string ScoreXaml {
            get {
                return ResourceManager.GetString("ScoreXaml", resourceCulture);
            }
        }
        
        internal static string ProzentwerteAddieren {
            get {
                return ResourceManager.GetString("ProzentwerteAddieren", resourceCulture);
            }
        }
        
        internal static string WerteAddieren {
            get {
                return ResourceManager.GetString("WerteAddieren", resourceCulture);
            }
        }
        
        internal static string Teil {
            get {
                return ResourceManager.GetString("Teil", resourceCulture);
            }
        }
        
        internal static string Teilstring {
            get {
                return ResourceManager.GetString("Teilstring", resourceCulture);
            }
        }
        
        internal static string Teilstring1 {
            get {
                return ResourceManager.GetString("Teilstring1", resourceCulture);
            }
        }
        
        internal static string TeilstringspalteDescription {
            get {
                return ResourceManager.GetString("TeilstringspalteDescription", resourceCulture);
            }
        }
        
        internal static string TeilstringspalteXaml {
            get {
                return ResourceManager.GetString("TeilstringspalteXaml", resourceCulture);
            }
        }
        
        internal static string fnLookup {
            get {
                return ResourceManager.GetString("fnLookup", resourceCulture);
            }
        }
        
        internal static string Allgemein {
            get {
                return ResourceManager.GetString("Allgemein", resourceCulture);
            }
        }
        
        internal static string Art {
            get {
                return ResourceManager.GetString("Art", resourceCulture);
            }
        }
        
        internal static string Bezeichnung {
            get {
                return ResourceManager.GetString("Bezeichnung", resourceCulture);
            }
        }
        
        internal static string BezeichnungX {
            get {
                return ResourceManager.GetString("BezeichnungX", resourceCulture);
            }
        }
        
        internal static string BezeichnungY {
            get {
                return ResourceManager.GetString("BezeichnungY", resourceCulture);
            }
        }
        
        internal static string Bezug {
            get {
                return ResourceManager.GetString("Bezug", resourceCulture);
            }
        }
        
        internal static string Datenbezug {
            get {
                return ResourceManager.GetString("Datenbezug", resourceCulture);
            }
        }
        
        internal static string HochwertBreitengrad {
            get {
                return ResourceManager.GetString("HochwertBreitengrad", resourceCulture);
            }
        }
        
        internal static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }
        
        internal static string Projektion {
            get {
                return ResourceManager.GetString("Projektion", resourceCulture);
            }
        }
        
        internal static string Quelle {
            get {
                return ResourceManager.GetString("Quelle", resourceCulture);
            }
        }
        
        internal static string RechtswertLaengengrad {
            get {
                return ResourceManager.GetString("RechtswertLaengengrad", resourceCulture);
            }
        }
        
        internal static string Spalte {
            get {
                return ResourceManager.GetString("Spalte", resourceCulture);
            }
        }
        
        internal static string StartBei {
            get {
                return ResourceManager.GetString("StartBei", resourceCulture);
            }
        }
        
        internal static string Ziel {
            get {
                return ResourceManager.GetString("Ziel", resourceCulture);
            }
        }
    }
}
