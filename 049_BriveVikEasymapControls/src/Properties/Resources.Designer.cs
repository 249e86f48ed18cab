namespace BriveVik.Easymap.Controls.Properties
{

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager @temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Controls.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = @temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AbweichendeInseldarstellung0
        {
            get
            {
                return ResourceManager.GetString("AbweichendeInseldarstellung0", resourceCulture);
            }
        }

        internal static string ActionTransferSelection
        {
            get
            {
                return ResourceManager.GetString("ActionTransferSelection", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap AdaptScaleByLocation
        {
            get
            {
                object obj = ResourceManager.GetObject("AdaptScaleByLocation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AdaptScaleByViewport
        {
            get
            {
                object obj = ResourceManager.GetObject("AdaptScaleByViewport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Analysen
        {
            get
            {
                return ResourceManager.GetString("Analysen", resourceCulture);
            }
        }

        internal static string Blatt
        {
            get
            {
                return ResourceManager.GetString("Blatt", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap CanvasScaleHS
        {
            get
            {
                object obj = ResourceManager.GetObject("CanvasScaleHS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ColHeaderDropDown
        {
            get
            {
                object obj = ResourceManager.GetObject("ColHeaderDropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ColHeaderFilter
        {
            get
            {
                object obj = ResourceManager.GetObject("ColHeaderFilter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ColHeaderFilterSortDown
        {
            get
            {
                object obj = ResourceManager.GetObject("ColHeaderFilterSortDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ColHeaderFilterSortUp
        {
            get
            {
                object obj = ResourceManager.GetObject("ColHeaderFilterSortUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ColHeaderSortDown
        {
            get
            {
                object obj = ResourceManager.GetObject("ColHeaderSortDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ColHeaderSortUp
        {
            get
            {
                object obj = ResourceManager.GetObject("ColHeaderSortUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Daten
        {
            get
            {
                return ResourceManager.GetString("Daten", resourceCulture);
            }
        }

        internal static string DescMapChangeLog
        {
            get
            {
                return ResourceManager.GetString("DescMapChangeLog", resourceCulture);
            }
        }

        internal static string DieseFunktionIstNurFuerKartenebenenErlaubt
        {
            get
            {
                return ResourceManager.GetString("DieseFunktionIstNurFuerKartenebenenErlaubt", resourceCulture);
            }
        }

        internal static string DruckbereichXaml
        {
            get
            {
                return ResourceManager.GetString("DruckbereichXaml", resourceCulture);
            }
        }

        internal static string ErrMultiEditNotSupported
        {
            get
            {
                return ResourceManager.GetString("ErrMultiEditNotSupported", resourceCulture);
            }
        }

        internal static string ErrOpenMap
        {
            get
            {
                return ResourceManager.GetString("ErrOpenMap", resourceCulture);
            }
        }

        internal static string FehlerBeimHierarchischenMarkieren
        {
            get
            {
                return ResourceManager.GetString("FehlerBeimHierarchischenMarkieren", resourceCulture);
            }
        }

        internal static string FmtAktualisierungVon
        {
            get
            {
                return ResourceManager.GetString("FmtAktualisierungVon", resourceCulture);
            }
        }

        internal static string GrafikexportXaml
        {
            get
            {
                return ResourceManager.GetString("GrafikexportXaml", resourceCulture);
            }
        }

        internal static string Inhalt
        {
            get
            {
                return ResourceManager.GetString("Inhalt", resourceCulture);
            }
        }

        internal static string InseldarstellungAufhebenXaml
        {
            get
            {
                return ResourceManager.GetString("InseldarstellungAufhebenXaml", resourceCulture);
            }
        }

        internal static string InseldarstellungMarkierteXaml
        {
            get
            {
                return ResourceManager.GetString("InseldarstellungMarkierteXaml", resourceCulture);
            }
        }

        internal static string InseldarstellungNachListeXaml
        {
            get
            {
                return ResourceManager.GetString("InseldarstellungNachListeXaml", resourceCulture);
            }
        }

        internal static string InseldarstellungUebersichtXaml
        {
            get
            {
                return ResourceManager.GetString("InseldarstellungUebersichtXaml", resourceCulture);
            }
        }

        internal static string InvalidScale
        {
            get
            {
                return ResourceManager.GetString("InvalidScale", resourceCulture);
            }
        }

        internal static string KartengrundlageWechselnXaml
        {
            get
            {
                return ResourceManager.GetString("KartengrundlageWechselnXaml", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap key_small
        {
            get
            {
                object obj = ResourceManager.GetObject("key_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ListeEingeben
        {
            get
            {
                return ResourceManager.GetString("ListeEingeben", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap location
        {
            get
            {
                object obj = ResourceManager.GetObject("location", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string MapChangeLog
        {
            get
            {
                return ResourceManager.GetString("MapChangeLog", resourceCulture);
            }
        }

        internal static string MarkierenNachListeXaml
        {
            get
            {
                return ResourceManager.GetString("MarkierenNachListeXaml", resourceCulture);
            }
        }

        internal static string MassstabAngleichenXaml
        {
            get
            {
                return ResourceManager.GetString("MassstabAngleichenXaml", resourceCulture);
            }
        }

        internal static string MassstabSetzenXaml
        {
            get
            {
                return ResourceManager.GetString("MassstabSetzenXaml", resourceCulture);
            }
        }

        internal static string MsgGebietAuswaehlen
        {
            get
            {
                return ResourceManager.GetString("MsgGebietAuswaehlen", resourceCulture);
            }
        }

        internal static string MultiItemOpenXaml
        {
            get
            {
                return ResourceManager.GetString("MultiItemOpenXaml", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap NoAction
        {
            get
            {
                object obj = ResourceManager.GetObject("NoAction", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string NoObjectAvailable
        {
            get
            {
                return ResourceManager.GetString("NoObjectAvailable", resourceCulture);
            }
        }

        internal static string Objekte
        {
            get
            {
                return ResourceManager.GetString("Objekte", resourceCulture);
            }
        }

        internal static string OhneInseldarstellung
        {
            get
            {
                return ResourceManager.GetString("OhneInseldarstellung", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Orientation_Hochformat
        {
            get
            {
                object obj = ResourceManager.GetObject("Orientation_Hochformat", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Orientation_Querformat
        {
            get
            {
                object obj = ResourceManager.GetObject("Orientation_Querformat", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] ResizeCol
        {
            get
            {
                object obj = ResourceManager.GetObject("ResizeCol", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string ScaleExplorer
        {
            get
            {
                return ResourceManager.GetString("ScaleExplorer", resourceCulture);
            }
        }

        internal static string SeiteEinrichten
        {
            get
            {
                return ResourceManager.GetString("SeiteEinrichten", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SetScaleByLocation
        {
            get
            {
                object obj = ResourceManager.GetObject("SetScaleByLocation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SetScaleByViewport
        {
            get
            {
                object obj = ResourceManager.GetObject("SetScaleByViewport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string SingleItemOpenXaml
        {
            get
            {
                return ResourceManager.GetString("SingleItemOpenXaml", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap SortDOWN
        {
            get
            {
                object obj = ResourceManager.GetObject("SortDOWN", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SortUP
        {
            get
            {
                object obj = ResourceManager.GetObject("SortUP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string StandardInseldarstellungVon0
        {
            get
            {
                return ResourceManager.GetString("StandardInseldarstellungVon0", resourceCulture);
            }
        }

        internal static string StatusGeoTiffReduce
        {
            get
            {
                return ResourceManager.GetString("StatusGeoTiffReduce", resourceCulture);
            }
        }

        internal static string StdLayerSearchPath
        {
            get
            {
                return ResourceManager.GetString("StdLayerSearchPath", resourceCulture);
            }
        }

        internal static string Text
        {
            get
            {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap TmpVorschlag
        {
            get
            {
                object obj = ResourceManager.GetObject("TmpVorschlag", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string txtKartengrundlagen
        {
            get
            {
                return ResourceManager.GetString("txtKartengrundlagen", resourceCulture);
            }
        }

        internal static string txtSelectAll
        {
            get
            {
                return ResourceManager.GetString("txtSelectAll", resourceCulture);
            }
        }

        internal static string txtSelectDefault
        {
            get
            {
                return ResourceManager.GetString("txtSelectDefault", resourceCulture);
            }
        }

        internal static string txtSelectEmpty
        {
            get
            {
                return ResourceManager.GetString("txtSelectEmpty", resourceCulture);
            }
        }

        internal static string UndoBlocked
        {
            get
            {
                return ResourceManager.GetString("UndoBlocked", resourceCulture);
            }
        }

        internal static string UndoVisiblity
        {
            get
            {
                return ResourceManager.GetString("UndoVisiblity", resourceCulture);
            }
        }

        internal static string ZoomAutomatikdisabledXaml
        {
            get
            {
                return ResourceManager.GetString("ZoomAutomatikdisabledXaml", resourceCulture);
            }
        }

        internal static string DescKartengrundlageWechseln
        {
            get
            {
                return ResourceManager.GetString("DescKartengrundlageWechseln", resourceCulture);
            }
        }

        internal static string KartengrundlagenWechseln
        {
            get
            {
                return ResourceManager.GetString("KartengrundlagenWechseln", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Kartengrundlage_wechseln
        {
            get
            {
                object obj = ResourceManager.GetObject("Kartengrundlage_wechseln", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
