using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Physical_Creation_Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Physical_Creation_Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    var temp = new ResourceManager("BriveVik.Maps.Providers.SHP.Physical.Creation.Physical_Creation_Resources", typeof(Physical_Creation_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AllesInFlaechenUmwandeln
        {
            get { return ResourceManager.GetString("AllesInFlaechenUmwandeln", resourceCulture); }
        }

        internal static string Breite
        {
            get { return ResourceManager.GetString("Breite", resourceCulture); }
        }

        internal static string Details
        {
            get { return ResourceManager.GetString("Details", resourceCulture); }
        }

        internal static string DoTopologyCheck
        {
            get { return ResourceManager.GetString("DoTopologyCheck", resourceCulture); }
        }

        internal static string Eigenschaften
        {
            get { return ResourceManager.GetString("Eigenschaften", resourceCulture); }
        }

        internal static string ESRI_SHP_Desc
        {
            get { return ResourceManager.GetString("ESRI_SHP_Desc", resourceCulture); }
        }

        internal static string Hoehe
        {
            get { return ResourceManager.GetString("Hoehe", resourceCulture); }
        }

        internal static string InPixelkoordinatenUmrechnen
        {
            get { return ResourceManager.GetString("InPixelkoordinatenUmrechnen", resourceCulture); }
        }

        internal static string InseldarstellungBeruecksichtigen
        {
            get { return ResourceManager.GetString("InseldarstellungBeruecksichtigen", resourceCulture); }
        }

        internal static string Kartenexport
        {
            get { return ResourceManager.GetString("Kartenexport", resourceCulture); }
        }

        internal static string Kartengroesse_Pixel
        {
            get { return ResourceManager.GetString("Kartengroesse_Pixel", resourceCulture); }
        }

        internal static string KoordinatenNachkommastellen
        {
            get { return ResourceManager.GetString("KoordinatenNachkommastellen", resourceCulture); }
        }

        internal static string Koordinatensystem
        {
            get { return ResourceManager.GetString("Koordinatensystem", resourceCulture); }
        }

        internal static string MultipolygoneZerlegen
        {
            get { return ResourceManager.GetString("MultipolygoneZerlegen", resourceCulture); }
        }

        internal static string OGR_kompatibel
        {
            get { return ResourceManager.GetString("OGR_kompatibel", resourceCulture); }
        }

        internal static string OriginalkoordinatenMitTransformationVerwenden
        {
            get { return ResourceManager.GetString("OriginalkoordinatenMitTransformationVerwenden", resourceCulture); }
        }

        internal static string Sonstiges
        {
            get { return ResourceManager.GetString("Sonstiges", resourceCulture); }
        }

        internal static string Umfang
        {
            get { return ResourceManager.GetString("Umfang", resourceCulture); }
        }

        internal static string Zeichensatz
        {
            get { return ResourceManager.GetString("Zeichensatz", resourceCulture); }
        }

        internal static string Zusatzdaten_False
        {
            get { return ResourceManager.GetString("Zusatzdaten_False", resourceCulture); }
        }

        internal static string Zusatzdaten_True
        {
            get { return ResourceManager.GetString("Zusatzdaten_True", resourceCulture); }
        }

        internal static string ZusatzdatenExportieren
        {
            get { return ResourceManager.GetString("ZusatzdatenExportieren", resourceCulture); }
        }
    }
}
