namespace BriveVik.Easymap.App.Reporting.ControlUI
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Reporting_ControlUI_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Reporting_ControlUI_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Reporting.ControlUI.Reporting_ControlUI_Resources", typeof(Reporting_ControlUI_Resources).Assembly);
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
        
        /// <summary>
        ///   Looks up a localized string similar to Als neue Blätter in die Kartenmappe einfügen.
        /// </summary>
        internal static string AlsNeueBlaetterInDieKartenmappeEinfuegen {
            get {
                return ResourceManager.GetString("AlsNeueBlaetterInDieKartenmappeEinfuegen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stellen Sie die Einstellungen der Kartenreport(s) ein.
        /// </summary>
        internal static string Descr_Report_Details {
            get {
                return ResourceManager.GetString("Descr_Report_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sie können zunächst in der Ansicht Unterstruktur auswählen.
        /// </summary>
        internal static string DescrGebieteSelektieren {
            get {
                return ResourceManager.GetString("DescrGebieteSelektieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diese Aktion wird wegen der großen Anzahl an Blättern nicht empfohlen.
        /// </summary>
        internal static string DieseAktionWirdWegenDerGrossenAnzahlAnBlaetternNichtEmpfohlen {
            get {
                return ResourceManager.GetString("DieseAktionWirdWegenDerGrossenAnzahlAnBlaetternNichtEmpfohlen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einfügen des Reports 0 als neue Blätter.
        /// </summary>
        internal static string EinfuegenDesReports0AlsNeueBlaetter {
            get {
                return ResourceManager.GetString("EinfuegenDesReports0AlsNeueBlaetter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einfügen des Reports als neue Blätter ohne Bildung einer Gliederung.
        /// </summary>
        internal static string EinfuegenDesReportsAlsNeueBlaetter {
            get {
                return ResourceManager.GetString("EinfuegenDesReportsAlsNeueBlaetter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einfügen eines neuen Reports.
        /// </summary>
        internal static string EinfuegenEinesNeuenReports {
            get {
                return ResourceManager.GetString("EinfuegenEinesNeuenReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        internal static string EinfuegenNeuerReportCaption {
            get {
                return ResourceManager.GetString("EinfuegenNeuerReportCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der neue Report wird Blatt der ausgewählten Kartenreportsammlung.
        /// </summary>
        internal static string EinfuegenNeuerReportDescription {
            get {
                return ResourceManager.GetString("EinfuegenNeuerReportDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reporttyp.
        /// </summary>
        internal static string Reporttyp {
            get {
                return ResourceManager.GetString("Reporttyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kartenreport.
        /// </summary>
        internal static string ReportVorschauAnzeigen {
            get {
                return ResourceManager.GetString("ReportVorschauAnzeigen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wollen Sie wirklich die 0 Seiten des Reports der Kartenmappe hinzufügen?.
        /// </summary>
        internal static string WollenSieWirklichDie0SeitenDesReportsDerKartenmappeHinzufuegen {
            get {
                return ResourceManager.GetString("WollenSieWirklichDie0SeitenDesReportsDerKartenmappeHinzufuegen", resourceCulture);
            }
        }
    }
}
