#region Using directives

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Resources;

#endregion

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard {
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"),
    DebuggerNonUserCode]
    internal class Optimierungswizard_Resources {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Optimierungswizard_Resources() {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if(object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("BriveVik.Easymap.Aggregation.UI.Optimierungswizard.Optimierungswizard_Resources", typeof(Optimierungswizard_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AusgeglicheneresOptimierungsergebnis {
            get {
                return ResourceManager.GetString("AusgeglicheneresOptimierungsergebnis", resourceCulture);
            }
        }
        
        internal static string DieseOptionIstNichtVerfuegbar {
            get {
                return ResourceManager.GetString("DieseOptionIstNichtVerfuegbar", resourceCulture);
            }
        }
        
        internal static string DistrikteMitStaedtenamenBezeichnen {
            get {
                return ResourceManager.GetString("DistrikteMitStaedtenamenBezeichnen", resourceCulture);
            }
        }
        
        internal static string Distriktgenerierung {
            get {
                return ResourceManager.GetString("Distriktgenerierung", resourceCulture);
            }
        }
        
        internal static string DistriktgewichtungBeachten {
            get {
                return ResourceManager.GetString("DistriktgewichtungBeachten", resourceCulture);
            }
        }
        
        internal static string DistriktgewichtungJa {
            get {
                return ResourceManager.GetString("DistriktgewichtungJa", resourceCulture);
            }
        }
        
        internal static string Entfernungsberechnung {
            get {
                return ResourceManager.GetString("Entfernungsberechnung", resourceCulture);
            }
        }
        
        internal static string InKilometer {
            get {
                return ResourceManager.GetString("InKilometer", resourceCulture);
            }
        }
        
        internal static string InMiles {
            get {
                return ResourceManager.GetString("InMiles", resourceCulture);
            }
        }
        
        internal static string Keine {
            get {
                return ResourceManager.GetString("Keine", resourceCulture);
            }
        }
        
        internal static string KeineErzeugen {
            get {
                return ResourceManager.GetString("KeineErzeugen", resourceCulture);
            }
        }
        
        internal static string KompaktereDistrikte {
            get {
                return ResourceManager.GetString("KompaktereDistrikte", resourceCulture);
            }
        }
        
        internal static string Kompaktheit {
            get {
                return ResourceManager.GetString("Kompaktheit", resourceCulture);
            }
        }
        
        internal static string Lizenzhinweis {
            get {
                return ResourceManager.GetString("Lizenzhinweis", resourceCulture);
            }
        }
        
        internal static string MaxEntfernungZumStandort {
            get {
                return ResourceManager.GetString("MaxEntfernungZumStandort", resourceCulture);
            }
        }
        
        internal static string MaxFahrzeitVomStandort {
            get {
                return ResourceManager.GetString("MaxFahrzeitVomStandort", resourceCulture);
            }
        }
        
        internal static string MaxKapazitaetDesStandortes {
            get {
                return ResourceManager.GetString("MaxKapazitaetDesStandortes", resourceCulture);
            }
        }
        
        internal static string MaxKapazitaetDesStandortesNone {
            get {
                return ResourceManager.GetString("MaxKapazitaetDesStandortesNone", resourceCulture);
            }
        }
        
        internal static string MaxKapazitaetDesStandortesWert {
            get {
                return ResourceManager.GetString("MaxKapazitaetDesStandortesWert", resourceCulture);
            }
        }
        
        internal static string MehrfachzuordnungVerwenden {
            get {
                return ResourceManager.GetString("MehrfachzuordnungVerwenden", resourceCulture);
            }
        }
        
        internal static string Nein {
            get {
                return ResourceManager.GetString("Nein", resourceCulture);
            }
        }
        
        internal static string NeueEbeneErstellen {
            get {
                return ResourceManager.GetString("NeueEbeneErstellen", resourceCulture);
            }
        }
        
        internal static string OptimaleStandorteGenerieren {
            get {
                return ResourceManager.GetString("OptimaleStandorteGenerieren", resourceCulture);
            }
        }
        
        internal static string Optimierungspraeferenz {
            get {
                return ResourceManager.GetString("Optimierungspraeferenz", resourceCulture);
            }
        }
        
        internal static string OptionBestehendeStandorteOptNichtMoeglich {
            get {
                return ResourceManager.GetString("OptionBestehendeStandorteOptNichtMoeglich", resourceCulture);
            }
        }
        
        internal static string PropertiesSurrogates_Err1 {
            get {
                return ResourceManager.GetString("PropertiesSurrogates_Err1", resourceCulture);
            }
        }
        
        internal static string PropertiesSurrogates_Err2 {
            get {
                return ResourceManager.GetString("PropertiesSurrogates_Err2", resourceCulture);
            }
        }
        
        internal static string ReasonAllesMussAenderbarSeinWegHierarch {
            get {
                return ResourceManager.GetString("ReasonAllesMussAenderbarSeinWegHierarch", resourceCulture);
            }
        }
        
        internal static string ReasonDiesIstDieFeinsteDistriktebene {
            get {
                return ResourceManager.GetString("ReasonDiesIstDieFeinsteDistriktebene", resourceCulture);
            }
        }
        
        internal static string ReasonFmtBasisdatenNichtAenderbar {
            get {
                return ResourceManager.GetString("ReasonFmtBasisdatenNichtAenderbar", resourceCulture);
            }
        }
        
        internal static string ReasonFmtBestandsschutzVorhanden {
            get {
                return ResourceManager.GetString("ReasonFmtBestandsschutzVorhanden", resourceCulture);
            }
        }
        
        internal static string ReasonFmtEbeneAlleHabenBestandsschutz {
            get {
                return ResourceManager.GetString("ReasonFmtEbeneAlleHabenBestandsschutz", resourceCulture);
            }
        }
        
        internal static string ReasonFmtEbeneHatKeineGebiete {
            get {
                return ResourceManager.GetString("ReasonFmtEbeneHatKeineGebiete", resourceCulture);
            }
        }
        
        internal static string ReasonFmtEbeneHatKeineStandorte {
            get {
                return ResourceManager.GetString("ReasonFmtEbeneHatKeineStandorte", resourceCulture);
            }
        }
        
        internal static string ReasonFmtZuordnungNichtAenderbar {
            get {
                return ResourceManager.GetString("ReasonFmtZuordnungNichtAenderbar", resourceCulture);
            }
        }
        
        internal static string StandortgewichtungBeachten {
            get {
                return ResourceManager.GetString("StandortgewichtungBeachten", resourceCulture);
            }
        }
        
        internal static string StandortgewichtungJa {
            get {
                return ResourceManager.GetString("StandortgewichtungJa", resourceCulture);
            }
        }
        
        internal static string UnterscheidbareDistriktfarbenVergeben {
            get {
                return ResourceManager.GetString("UnterscheidbareDistriktfarbenVergeben", resourceCulture);
            }
        }
        
        internal static string VorhandeneOptimieren {
            get {
                return ResourceManager.GetString("VorhandeneOptimieren", resourceCulture);
            }
        }
        
        internal static string Zusatzbedingungen {
            get {
                return ResourceManager.GetString("Zusatzbedingungen", resourceCulture);
            }
        }
        
        internal static string Zusatzoptionen {
            get {
                return ResourceManager.GetString("Zusatzoptionen", resourceCulture);
            }
        }
    }
}
