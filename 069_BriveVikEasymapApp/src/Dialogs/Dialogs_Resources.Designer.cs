namespace BriveVik.Easymap.App.Dialogs {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Dialogs_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Dialogs_Resources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Dialogs.Dialogs_Resources", typeof(Dialogs_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen mit dieser stark typisierten Ressourcenklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fenster Alternative Anordnung hinzufügen ähnelt.
        /// </summary>
        internal static string AddWindowArrangement {
            get {
                return ResourceManager.GetString("AddWindowArrangement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es gibt bereits ein Layout mit dem Namen &apos;{0}&apos;. ähnelt.
        /// </summary>
        internal static string AddWindowArrangementExists {
            get {
                return ResourceManager.GetString("AddWindowArrangementExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Möchten Sie es überschreiben? ähnelt.
        /// </summary>
        internal static string AddWindowArrangementReplace {
            get {
                return ResourceManager.GetString("AddWindowArrangementReplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auswahl der Schlüsselspalten ähnelt.
        /// </summary>
        internal static string AuswahlDerSchluesselspalten {
            get {
                return ResourceManager.GetString("AuswahlDerSchluesselspalten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie haben bereits ein Feld mit diesem Namen ähnelt.
        /// </summary>
        internal static string ColumnNameExists {
            get {
                return ResourceManager.GetString("ColumnNameExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Möchten Sie, dass eines oder mehrere Felder der Tabelle die
        ///  PrimaryKey bilden? ähnelt.
        /// </summary>
        internal static string DescAuswahlDerSchluesselspalten {
            get {
                return ResourceManager.GetString("DescAuswahlDerSchluesselspalten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geben Sie einen Titel für das Projekt an. ähnelt.
        /// </summary>
        internal static string DescNeueKarteErstellen {
            get {
                return ResourceManager.GetString("DescNeueKarteErstellen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bitte wählen Sie das Objekt in der Tabelle, für das ein weiteres Objekt angelegt werden soll. ähnelt.
        /// </summary>
        internal static string DescObjektAuswaehlen {
            get {
                return ResourceManager.GetString("DescObjektAuswaehlen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Tabelle ähnelt.
        /// </summary>
        internal static string DieTabelle {
            get {
                return ResourceManager.GetString("DieTabelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alternative Anordnungen bearbeiten ähnelt.
        /// </summary>
        internal static string EditWindowArrangements {
            get {
                return ResourceManager.GetString("EditWindowArrangements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es existiert bereits ein Element mit diesem Namen. ähnelt.
        /// </summary>
        internal static string ErrorElementAllreadyExists {
            get {
                return ResourceManager.GetString("ErrorElementAllreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0} muss mindestens {1} lang sein. ähnelt.
        /// </summary>
        internal static string ErrorInputText {
            get {
                return ResourceManager.GetString("ErrorInputText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Importierte Tabellen ähnelt.
        /// </summary>
        internal static string ImportierteTabellen {
            get {
                return ResourceManager.GetString("ImportierteTabellen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie benötigen einen passende Erweiterung für das Planungsmodul um EASYMAP im Planungsmodus öffnen zu können ähnelt.
        /// </summary>
        internal static string LicenseErrorDialogClosePlanungsmodusDescription {
            get {
                return ResourceManager.GetString("LicenseErrorDialogClosePlanungsmodusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehlende Lizenz für das Planungsmodul ähnelt.
        /// </summary>
        internal static string LicenseErrorDialogClosePlanungsmodusTitle {
            get {
                return ResourceManager.GetString("LicenseErrorDialogClosePlanungsmodusTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wenn Sie das Bearbeitungsfenster schließen, könnten Sie Änderungen verlieren.
        ///
        ///Möchten Sie das Fenster jetzt schließen? ähnelt.
        /// </summary>
        internal static string MsgAenderungenVerloren {
            get {
                return ResourceManager.GetString("MsgAenderungenVerloren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Tabelle wurde bereits von einem Anderen aktualisiert. Bitte aktualisieren Sie die Tabelle, um sie neu anzeigen zu lassen. ähnelt.
        /// </summary>
        internal static string MsgRefreshTable {
            get {
                return ResourceManager.GetString("MsgRefreshTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neue Karte erstellen ähnelt.
        /// </summary>
        internal static string NeueKarteErstellen {
            get {
                return ResourceManager.GetString("NeueKarteErstellen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neu erstellen ..., ähnelt.
        /// </summary>
        internal static string ObjektAuswaehlen {
            get {
                return ResourceManager.GetString("ObjektAuswaehlen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schließen ähnelt.
        /// </summary>
        internal static string Schliessen {
            get {
                return ResourceManager.GetString("Schliessen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Setze PrimaryKey ähnelt.
        /// </summary>
        internal static string SetPrimaryKey {
            get {
                return ResourceManager.GetString("SetPrimaryKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie müssen einen Titel angeben ähnelt.
        /// </summary>
        internal static string SieMuessenEinenTitelAngeben {
            get {
                return ResourceManager.GetString("SieMuessenEinenTitelAngeben", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spaltenname angeben ähnelt.
        /// </summary>
        internal static string SpecifyColumnName {
            get {
                return ResourceManager.GetString("SpecifyColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld hinzufügen annullieren ähnelt.
        /// </summary>
        internal static string UndoAddColumn {
            get {
                return ResourceManager.GetString("UndoAddColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Feld löschen annullieren ähnelt.
        /// </summary>
        internal static string UndoDeleteColumn {
            get {
                return ResourceManager.GetString("UndoDeleteColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verknüpfte Tabellen ähnelt.
        /// </summary>
        internal static string VerknuepfteTabellen {
            get {
                return ResourceManager.GetString("VerknuepfteTabellen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verwendet in ähnelt.
        /// </summary>
        internal static string VerwendetIn {
            get {
                return ResourceManager.GetString("VerwendetIn", resourceCulture);
            }
        }
    }
}
