namespace BriveVik.Data.Common.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Data.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AllColumns {
            get {
                return ResourceManager.GetString("AllColumns", resourceCulture);
            }
        }
        
        public static string Anzahl {
            get {
                return ResourceManager.GetString("Anzahl", resourceCulture);
            }
        }
        
        public static string Condition {
            get {
                return ResourceManager.GetString("Condition", resourceCulture);
            }
        }
        
        public static string Datenspalten {
            get {
                return ResourceManager.GetString("Datenspalten", resourceCulture);
            }
        }
        
        public static string DeleteInTableNotAllowed {
            get {
                return ResourceManager.GetString("DeleteInTableNotAllowed", resourceCulture);
            }
        }
        
        public static string DerWertKonnteNichtBerechnetWerden {
            get {
                return ResourceManager.GetString("DerWertKonnteNichtBerechnetWerden", resourceCulture);
            }
        }
        
        public static string DescObjektListe {
            get {
                return ResourceManager.GetString("DescObjektListe", resourceCulture);
            }
        }
        
        public static string DieBerechnungKonnteNichtAusgefuehrtWerden {
            get {
                return ResourceManager.GetString("DieBerechnungKonnteNichtAusgefuehrtWerden", resourceCulture);
            }
        }
        
        public static string DieSpalte0WurdeNichtGefunden {
            get {
                return ResourceManager.GetString("DieSpalte0WurdeNichtGefunden", resourceCulture);
            }
        }
        
        public static string DieSpalteWurdeNichtGefunden {
            get {
                return ResourceManager.GetString("DieSpalteWurdeNichtGefunden", resourceCulture);
            }
        }
        
        public static string Durchschnitt {
            get {
                return ResourceManager.GetString("Durchschnitt", resourceCulture);
            }
        }
        
        public static string ErrConvTargetType {
            get {
                return ResourceManager.GetString("ErrConvTargetType", resourceCulture);
            }
        }
        
        public static string ErrorConvertingValue {
            get {
                return ResourceManager.GetString("ErrorConvertingValue", resourceCulture);
            }
        }
        
        public static string ErrorInvalidRelations {
            get {
                return ResourceManager.GetString("ErrorInvalidRelations", resourceCulture);
            }
        }
        
        public static string ErrViewNoColumns {
            get {
                return ResourceManager.GetString("ErrViewNoColumns", resourceCulture);
            }
        }
        
        public static string ErrViewNoTablesSelected {
            get {
                return ResourceManager.GetString("ErrViewNoTablesSelected", resourceCulture);
            }
        }
        
        public static string ErrViewTableshavenoconnection {
            get {
                return ResourceManager.GetString("ErrViewTableshavenoconnection", resourceCulture);
            }
        }
        
        public static string ErrViewTooComplex {
            get {
                return ResourceManager.GetString("ErrViewTooComplex", resourceCulture);
            }
        }
        
        public static string ErrWritingValue {
            get {
                return ResourceManager.GetString("ErrWritingValue", resourceCulture);
            }
        }
        
        public static string BeginntMit {
            get {
                return ResourceManager.GetString("BeginntMit", resourceCulture);
            }
        }
        
        public static string Einschraenkend {
            get {
                return ResourceManager.GetString("Einschraenkend", resourceCulture);
            }
        }
        
        public static string Erweiternd {
            get {
                return ResourceManager.GetString("Erweiternd", resourceCulture);
            }
        }
        
        public static string Exakt {
            get {
                return ResourceManager.GetString("Exakt", resourceCulture);
            }
        }
        
        public static string Expression {
            get {
                return ResourceManager.GetString("Expression", resourceCulture);
            }
        }
        
        public static string FmtSpalte {
            get {
                return ResourceManager.GetString("FmtSpalte", resourceCulture);
            }
        }
        
        public static string fnIn {
            get {
                return ResourceManager.GetString("fnIn", resourceCulture);
            }
        }
        
        public static string fnLike {
            get {
                return ResourceManager.GetString("fnLike", resourceCulture);
            }
        }
        
        public static string GroupBy {
            get {
                return ResourceManager.GetString("GroupBy", resourceCulture);
            }
        }
        
        public static string IronPythonMethodBody {
            get {
                return ResourceManager.GetString("IronPythonMethodBody", resourceCulture);
            }
        }
        
        public static string KeyAlreadyExists {
            get {
                return ResourceManager.GetString("KeyAlreadyExists", resourceCulture);
            }
        }
        
        public static string NumberTypeConverterName {
            get {
                return ResourceManager.GetString("NumberTypeConverterName", resourceCulture);
            }
        }
        
        public static string Numerisch {
            get {
                return ResourceManager.GetString("Numerisch", resourceCulture);
            }
        }
        
        public static string Nummer {
            get {
                return ResourceManager.GetString("Nummer", resourceCulture);
            }
        }
        
        public static string Quelltabelle0NichtGefunden {
            get {
                return ResourceManager.GetString("Quelltabelle0NichtGefunden", resourceCulture);
            }
        }
        
        public static string RowDeleteRejectedExceptionText {
            get {
                return ResourceManager.GetString("RowDeleteRejectedExceptionText", resourceCulture);
            }
        }
        
        public static string Schluessel0WurdeNichtGefunden {
            get {
                return ResourceManager.GetString("Schluessel0WurdeNichtGefunden", resourceCulture);
            }
        }
        
        public static string SchluesselInSpalte0IstUngueltig {
            get {
                return ResourceManager.GetString("SchluesselInSpalte0IstUngueltig", resourceCulture);
            }
        }
        
        public static string Spalte0IstSchreibgeschuetzt {
            get {
                return ResourceManager.GetString("Spalte0IstSchreibgeschuetzt", resourceCulture);
            }
        }
        
        public static string Spalte0WurdeInDerQuelltabelle1NichtGefunden {
            get {
                return ResourceManager.GetString("Spalte0WurdeInDerQuelltabelle1NichtGefunden", resourceCulture);
            }
        }
        
        public static string Spalte0WurdeNichtGefunden {
            get {
                return ResourceManager.GetString("Spalte0WurdeNichtGefunden", resourceCulture);
            }
        }
        
        public static string Summe {
            get {
                return ResourceManager.GetString("Summe", resourceCulture);
            }
        }
        
        public static string Union {
            get {
                return ResourceManager.GetString("Union", resourceCulture);
            }
        }
        
        public static string ValueRejectedExceptionText {
            get {
                return ResourceManager.GetString("ValueRejectedExceptionText", resourceCulture);
            }
        }
        
        public static string VBScriptFilterMethodBody {
            get {
                return ResourceManager.GetString("VBScriptFilterMethodBody", resourceCulture);
            }
        }
    }
}
