namespace BriveVik.Maps.Analysis.LegendComponents {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class BaseLegendComponent_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BaseLegendComponent_Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.LegendComponents.BaseLegendComponent_Resources" +
                            "", typeof(BaseLegendComponent_Resources).Assembly);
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

        internal static string AnzahlGebiete {
            get {
                return ResourceManager.GetString("AnzahlGebiete", resourceCulture);
            }
        }

        internal static string AnzeigeNichtKlassifizierte {
            get {
                return ResourceManager.GetString("AnzeigeNichtKlassifizierte", resourceCulture);
            }
        }

        internal static string Automatisch {
            get {
                return ResourceManager.GetString("Automatisch", resourceCulture);
            }
        }

        internal static string Beispielwerte {
            get {
                return ResourceManager.GetString("Beispielwerte", resourceCulture);
            }
        }

        internal static string BeispielwerteZeigen {
            get {
                return ResourceManager.GetString("BeispielwerteZeigen", resourceCulture);
            }
        }

        internal static string BestandteileDerLegende {
            get {
                return ResourceManager.GetString("BestandteileDerLegende", resourceCulture);
            }
        }

        internal static string Bezeichnungen {
            get {
                return ResourceManager.GetString("Bezeichnungen", resourceCulture);
            }
        }

        internal static string BezeichnungWert1 {
            get {
                return ResourceManager.GetString("BezeichnungWert1", resourceCulture);
            }
        }

        internal static string BezeichnungWert2 {
            get {
                return ResourceManager.GetString("BezeichnungWert2", resourceCulture);
            }
        }

        internal static string BezeichnungWert3 {
            get {
                return ResourceManager.GetString("BezeichnungWert3", resourceCulture);
            }
        }

        internal static string BisUnter {
            get {
                return ResourceManager.GetString("BisUnter", resourceCulture);
            }
        }

        internal static string CombinedVisibilityModes_FollowAnalysis {
            get {
                return ResourceManager.GetString("CombinedVisibilityModes_FollowAnalysis", resourceCulture);
            }
        }

        internal static string CombinedVisibilityModes_Hidden {
            get {
                return ResourceManager.GetString("CombinedVisibilityModes_Hidden", resourceCulture);
            }
        }

        internal static string CombinedVisibilityModes_Visible {
            get {
                return ResourceManager.GetString("CombinedVisibilityModes_Visible", resourceCulture);
            }
        }

        internal static string Darstellung {
            get {
                return ResourceManager.GetString("Darstellung", resourceCulture);
            }
        }

        internal static string Err_FmtKombilegendeNichtMoeglich {
            get {
                return ResourceManager.GetString("Err_FmtKombilegendeNichtMoeglich", resourceCulture);
            }
        }

        internal static string Inhalt {
            get {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }

        internal static string Klassengrenzen {
            get {
                return ResourceManager.GetString("Klassengrenzen", resourceCulture);
            }
        }

        internal static string Klassensummen {
            get {
                return ResourceManager.GetString("Klassensummen", resourceCulture);
            }
        }

        internal static string NurBesetzteKlassen {
            get {
                return ResourceManager.GetString("NurBesetzteKlassen", resourceCulture);
            }
        }

        internal static string ObenOffen {
            get {
                return ResourceManager.GetString("ObenOffen", resourceCulture);
            }
        }

        internal static string Platzhalter {
            get {
                return ResourceManager.GetString("Platzhalter", resourceCulture);
            }
        }

        internal static string PseudoValueLabelling {
            get {
                return ResourceManager.GetString("PseudoValueLabelling", resourceCulture);
            }
        }

        internal static string ShowRestklasseModes_Hide {
            get {
                return ResourceManager.GetString("ShowRestklasseModes_Hide", resourceCulture);
            }
        }

        internal static string ShowRestklasseModes_ShowAfter {
            get {
                return ResourceManager.GetString("ShowRestklasseModes_ShowAfter", resourceCulture);
            }
        }

        internal static string ShowRestklasseModes_ShowBefore {
            get {
                return ResourceManager.GetString("ShowRestklasseModes_ShowBefore", resourceCulture);
            }
        }

        internal static string SpalteAnzeigenConverter_False {
            get {
                return ResourceManager.GetString("SpalteAnzeigenConverter_False", resourceCulture);
            }
        }

        internal static string SpalteAnzeigenConverter_True {
            get {
                return ResourceManager.GetString("SpalteAnzeigenConverter_True", resourceCulture);
            }
        }

        internal static string Symbolfuellung {
            get {
                return ResourceManager.GetString("Symbolfuellung", resourceCulture);
            }
        }

        internal static string UndMehr {
            get {
                return ResourceManager.GetString("UndMehr", resourceCulture);
            }
        }

        internal static string UntenOffen {
            get {
                return ResourceManager.GetString("UntenOffen", resourceCulture);
            }
        }

        internal static string Unter {
            get {
                return ResourceManager.GetString("Unter", resourceCulture);
            }
        }

        internal static string Vorgegeben {
            get {
                return ResourceManager.GetString("Vorgegeben", resourceCulture);
            }
        }

        internal static string Wert1 {
            get {
                return ResourceManager.GetString("Wert1", resourceCulture);
            }
        }

        internal static string Wert1_Beschriftung {
            get {
                return ResourceManager.GetString("Wert1_Beschriftung", resourceCulture);
            }
        }

        internal static string Wert2 {
            get {
                return ResourceManager.GetString("Wert2", resourceCulture);
            }
        }

        internal static string Wert2_Beschriftung {
            get {
                return ResourceManager.GetString("Wert2_Beschriftung", resourceCulture);
            }
        }

        internal static string Wert3 {
            get {
                return ResourceManager.GetString("Wert3", resourceCulture);
            }
        }

        internal static string Wert3_Beschriftung {
            get {
                return ResourceManager.GetString("Wert3_Beschriftung", resourceCulture);
            }
        }

        internal static string Zwischentext {
            get {
                return ResourceManager.GetString("Zwischentext", resourceCulture);
            }
        }

        internal static string AnzahlDerGebiete {
            get {
                return ResourceManager.GetString("AnzahlDerGebiete", resourceCulture);
            }
        }

        internal static string Klassenbezeichnung {
            get {
                return ResourceManager.GetString("Klassenbezeichnung", resourceCulture);
            }
        }

        internal static string OriginaldarstellungVerwenden {
            get {
                return ResourceManager.GetString("OriginaldarstellungVerwenden", resourceCulture);
            }
        }

        internal static string Zwischentexte {
            get {
                return ResourceManager.GetString("Zwischentexte", resourceCulture);
            }
        }
    }
}
