using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriveVik.Easymap.Controls.MapViewHelper
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class MapChange_Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal MapChange_Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager temp = new ResourceManager("BriveVik.Easymap.Controls.MapViewHelper.MapChange_Resources", typeof(MapChange_Resources).Assembly);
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

        internal static string BitteInseldarstellungUeberpruefen
        {
            get { return ResourceManager.GetString("BitteInseldarstellungUeberpruefen", resourceCulture); }
        }

        internal static string Fmt_GrundlageGewechselt_0_1_
        {
            get { return ResourceManager.GetString("Fmt_GrundlageGewechselt_0_1_", resourceCulture); }
        }

        internal static string GrundlageBeibehalten
        {
            get { return ResourceManager.GetString("GrundlageBeibehalten", resourceCulture); }
        }

        internal static string GrundlageNichtGewechseltDaDiesNichtMoeglichIst
        {
            get { return ResourceManager.GetString("GrundlageNichtGewechseltDaDiesNichtMoeglichIst", resourceCulture); }
        }

        internal static string GrundlageNichtGewechseltDaEinFehlerAufgetretenIst
        {
            get { return ResourceManager.GetString("GrundlageNichtGewechseltDaEinFehlerAufgetretenIst", resourceCulture); }
        }

        internal static string KartengrundlagenWechseln
        {
            get { return ResourceManager.GetString("KartengrundlagenWechseln", resourceCulture); }
        }

        internal static string NoUndo
        {
            get { return ResourceManager.GetString("NoUndo", resourceCulture); }
        }

        internal static string Delete
        {
            get { return ResourceManager.GetString("Delete", resourceCulture); }
        }

        internal static string DeletedLayer
        {
            get { return ResourceManager.GetString("DeletedLayer", resourceCulture); }
        }

        internal static string GO_Grundbausteine
        {
            get { return ResourceManager.GetString("GO_Grundbausteine", resourceCulture); }
        }

        internal static string MessageNoMapChangeItems
        {
            get { return ResourceManager.GetString("MessageNoMapChangeItems", resourceCulture); }
        }

        internal static string ReplacementDeleteTooltip
        {
            get { return ResourceManager.GetString("ReplacementDeleteTooltip", resourceCulture); }
        }

        internal static string StatusDoNothing
        {
            get { return ResourceManager.GetString("StatusDoNothing", resourceCulture); }
        }

        internal static string StatusErrorNoRuleFound
        {
            get { return ResourceManager.GetString("StatusErrorNoRuleFound", resourceCulture); }
        }

        internal static string StatusNoMatchLayerFound
        {
            get { return ResourceManager.GetString("StatusNoMatchLayerFound", resourceCulture); }
        }

        internal static string StatusNoMatchingDatasetFound
        {
            get { return ResourceManager.GetString("StatusNoMatchingDatasetFound", resourceCulture); }
        }

        internal static string StatusPending
        {
            get { return ResourceManager.GetString("StatusPending", resourceCulture); }
        }
    }
}
