    namespace BriveVik.Easymap.App.Reporting {


        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal class Report_Resources {
            
            private static global::System.Resources.ResourceManager resourceMan;
            
            private static global::System.Globalization.CultureInfo resourceCulture;
            
            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            internal Report_Resources() {
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            internal static global::System.Resources.ResourceManager ResourceManager {
                get {
                    if (object.ReferenceEquals(resourceMan, null)) {
                        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.Reporting.Report_Resources", typeof(Report_Resources).Assembly);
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

            internal static string AllesInZielordner {
                get {
                    return ResourceManager.GetString("AllesInZielordner", resourceCulture);
                }
            }

            internal static string Allgemein {
                get {
                    return ResourceManager.GetString("Allgemein", resourceCulture);
                }
            }

            internal static string Ausgabedetails {
                get {
                    return ResourceManager.GetString("Ausgabedetails", resourceCulture);
                }
            }

            internal static string Bezug {
                get {
                    return ResourceManager.GetString("Bezug", resourceCulture);
                }
            }

            internal static string Blaetter {
                get {
                    return ResourceManager.GetString("Blaetter", resourceCulture);
                }
            }

            internal static string Blatt {
                get {
                    return ResourceManager.GetString("Blatt", resourceCulture);
                }
            }
            
            internal static string Eigenschaften {
                get {
                    return ResourceManager.GetString("Eigenschaften", resourceCulture);
                }
            }
            
            internal static string EinheitlicheWerteklassen {
                get {
                    return ResourceManager.GetString("EinheitlicheWerteklassen", resourceCulture);
                }
            }

            internal static string Gebietsauswahl {
                get {
                    return ResourceManager.GetString("Gebietsauswahl", resourceCulture);
                }
            }

            internal static string Karte {
                get {
                    return ResourceManager.GetString("Karte", resourceCulture);
                }
            }
            
            internal static string KeinInseldarstellungsreportAktiv {
                get {
                    return ResourceManager.GetString("KeinInseldarstellungsreportAktiv", resourceCulture);
                }
            }
            
            internal static string KeinReportAktiv {
                get {
                    return ResourceManager.GetString("KeinReportAktiv", resourceCulture);
                }
            }
            
            internal static string Kurzbeschreibung {
                get {
                    return ResourceManager.GetString("Kurzbeschreibung", resourceCulture);
                }
            }
            
            internal static string lblMapScale {
                get {
                    return ResourceManager.GetString("lblMapScale", resourceCulture);
                }
            }
            
            internal static System.Drawing.Bitmap Report {
                get {
                    return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Report", resourceCulture)));
                }
            }
            
            internal static System.Drawing.Bitmap Report_klein {
                get {
                    return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Report_klein", resourceCulture)));
                }
            }
            
            internal static System.Drawing.Bitmap Report_mittel {
                get {
                    return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Report_mittel", resourceCulture)));
                }
            }
            
            internal static string Datenverknuepfung {
                get {
                    return ResourceManager.GetString("Datenverknuepfung", resourceCulture);
                }
            }
            
            internal static string Steuerung {
                get {
                    return ResourceManager.GetString("Steuerung", resourceCulture);
                }
            }
            
            internal static string Report1 {
                get {
                    return ResourceManager.GetString("Report1", resourceCulture);
                }
            }
            
            internal static string ReportVorschauDescription {
                get {
                    return ResourceManager.GetString("ReportVorschauDescription", resourceCulture);
                }
            }
            
            internal static string SteuerndeEbene {
                get {
                    return ResourceManager.GetString("SteuerndeEbene", resourceCulture);
                }
            }
            
            internal static string UnterordnerHierarchisch {
                get {
                    return ResourceManager.GetString("UnterordnerHierarchisch", resourceCulture);
                }
            }
            
            internal static string UnterordnerKombi {
                get {
                    return ResourceManager.GetString("UnterordnerKombi", resourceCulture);
                }
            }
            
            internal static string Verzeichnisstruktur {
                get {
                    return ResourceManager.GetString("Verzeichnisstruktur", resourceCulture);
                }
            }
        }
    }
