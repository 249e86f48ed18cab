using System.Diagnostics;
using System.Text;

namespace BriveVik.Easymap.Controls.GridControl
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GridControl_Resources
    {        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GridControl_Resources()
        {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Controls.GridControl.GridControl_Resources", typeof(GridControl_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen mithilfe dieser stark typisierten Ressourcenklasse.
        /// </summary>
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
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Balken{({0}) {1} ({2})} ähnelt.
        /// </summary>
        internal static string BalkenMitDaten
        {
            get
            {
                return ResourceManager.GetString("BalkenMitDaten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Balken (nicht verfügbar) ähnelt.
        /// </summary>
        internal static string BalkenOhneDaten
        {
            get
            {
                return ResourceManager.GetString("BalkenOhneDaten", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kategorienwerte ähnelt.
        /// </summary>
        internal static string Cat_Header
        {
            get
            {
                return ResourceManager.GetString("Cat_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Werte nach Kategorie ähnelt.
        /// </summary>
        internal static string Cat_Werte
        {
            get
            {
                return ResourceManager.GetString("Cat_Werte", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Doppelklicken für Dropdowns ähnelt.
        /// </summary>
        internal static string ColHeaderDropDown
        {
            get
            {
                return ResourceManager.GetString("ColHeaderDropDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hier Klicken zum Filtern;Doppelklicken für Dropdowns ähnelt.
        /// </summary>
        internal static string ColHeaderFilter
        {
            get
            {
                return ResourceManager.GetString("ColHeaderFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filtern Anzeige aufsteigend sortieren;Doppelklicken für Dropdowns ähnelt.
        /// </summary>
        internal static string ColHeaderFilterSortDown
        {
            get
            {
                return ResourceManager.GetString("ColHeaderFilterSortDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzeige absteigend sortieren;Doppelklicken für Dropdowns ähnelt.
        /// </summary>
        internal static string ColHeaderFilterSortUp
        {
            get
            {
                return ResourceManager.GetString("ColHeaderFilterSortUp", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filtern Klicken zum Sortieren;Doppelklicken für Dropdowns ähnelt.
        /// </summary>
        internal static string ColHeaderSortDown
        {
            get
            {
                return ResourceManager.GetString("ColHeaderSortDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filtern Klicken zum Sortieren;Doppelklicken für Dropdowns ähnelt.
        /// </summary>
        internal static string ColHeaderSortUp
        {
            get
            {
                return ResourceManager.GetString("ColHeaderSortUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suchbegriff eingeben ähnelt.
        /// </summary>
        internal static string cueSearch
        {
            get
            {
                return ResourceManager.GetString("cueSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenwert ähnelt.
        /// </summary>
        internal static string Datenwert
        {
            get
            {
                return ResourceManager.GetString("Datenwert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kriterium ist fehlerhaft ähnelt.
        /// </summary>
        internal static string ErrKriterium
        {
            get
            {
                return ResourceManager.GetString("ErrKriterium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Grenzen der gespeicherten Filterausdrücke wurden überschritten. ähnelt.
        /// </summary>
        internal static string ErrLastFilter
        {
            get
            {
                return ResourceManager.GetString("ErrLastFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler bei der Generierung eines neuen Records.
        ///
        ///Entweder sind Sie nicht berechtigt einen Eintrag hinzuzufügen,
        ///oder das Addieren schlägt aus anderen Gründen fehl. ähnelt.
        /// </summary>
        internal static string ErrNewRecord
        {
            get
            {
                return ResourceManager.GetString("ErrNewRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Zuweisen des Filters ähnelt.
        /// </summary>
        internal static string ErrSetFilter
        {
            get
            {
                return ResourceManager.GetString("ErrSetFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler Datenwert ist nicht gültig ähnelt.
        /// </summary>
        internal static string ErrSetValue
        {
            get
            {
                return ResourceManager.GetString("ErrSetValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist fehlerhaft ähnelt.
        /// </summary>
        internal static string ErrZahl
        {
            get
            {
                return ResourceManager.GetString("ErrZahl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Farbe ähnelt.
        /// </summary>
        internal static string Farbe
        {
            get
            {
                return ResourceManager.GetString("Farbe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filter bearbeiten ähnelt.
        /// </summary>
        internal static string Filterbearbeiten
        {
            get
            {
                return ResourceManager.GetString("Filterbearbeiten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Füllung ähnelt.
        /// </summary>
        internal static string Fuellung
        {
            get
            {
                return ResourceManager.GetString("Fuellung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorheriger Filter ähnelt.
        /// </summary>
        internal static string LastFilter
        {
            get
            {
                return ResourceManager.GetString("LastFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Im Dialog festzulegender Filter ähnelt.
        /// </summary>
        internal static string mnuFilterDefaultText
        {
            get
            {
                return ResourceManager.GetString("mnuFilterDefaultText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spaltenfilter Entfernen ähnelt.
        /// </summary>
        internal static string RemoveColumnFilter
        {
            get
            {
                return ResourceManager.GetString("RemoveColumnFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalte fixieren ähnelt.
        /// </summary>
        internal static string SpalteFixieren
        {
            get
            {
                return ResourceManager.GetString("SpalteFixieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalteneinstellungen ähnelt.
        /// </summary>
        internal static string Spalteneinstellungen
        {
            get
            {
                return ResourceManager.GetString("Spalteneinstellungen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textausrichtung ähnelt.
        /// </summary>
        internal static string TextAlignment
        {
            get
            {
                return ResourceManager.GetString("TextAlignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Automatisch ähnelt.
        /// </summary>
        internal static string TextAlignmentAuto
        {
            get
            {
                return ResourceManager.GetString("TextAlignmentAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zentriert ähnelt.
        /// </summary>
        internal static string TextAlignmentCenter
        {
            get
            {
                return ResourceManager.GetString("TextAlignmentCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linksbündig ähnelt.
        /// </summary>
        internal static string TextAlignmentLeft
        {
            get
            {
                return ResourceManager.GetString("TextAlignmentLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechtsbündig ähnelt.
        /// </summary>
        internal static string TextAlignmentRight
        {
            get
            {
                return ResourceManager.GetString("TextAlignmentRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textfarbe ähnelt.
        /// </summary>
        internal static string TextColor
        {
            get
            {
                return ResourceManager.GetString("TextColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text enthält ähnelt.
        /// </summary>
        internal static string TextFilterContains
        {
            get
            {
                return ResourceManager.GetString("TextFilterContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text endet auf ähnelt.
        /// </summary>
        internal static string TextFilterEndsWith
        {
            get
            {
                return ResourceManager.GetString("TextFilterEndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text gleich ähnelt.
        /// </summary>
        internal static string TextFilterEqual
        {
            get
            {
                return ResourceManager.GetString("TextFilterEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kein Filter ähnelt.
        /// </summary>
        internal static string TextFilterNone
        {
            get
            {
                return ResourceManager.GetString("TextFilterNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text enthält nicht ähnelt.
        /// </summary>
        internal static string TextFilterNotContains
        {
            get
            {
                return ResourceManager.GetString("TextFilterNotContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text endet nicht auf ähnelt.
        /// </summary>
        internal static string TextFilterNotEndsWith
        {
            get
            {
                return ResourceManager.GetString("TextFilterNotEndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text nicht gleich ähnelt.
        /// </summary>
        internal static string TextFilterNotEqual
        {
            get
            {
                return ResourceManager.GetString("TextFilterNotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text beginnt nicht mit ähnelt.
        /// </summary>
        internal static string TextFilterNotStartsWith
        {
            get
            {
                return ResourceManager.GetString("TextFilterNotStartsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text beginnt mit ähnelt.
        /// </summary>
        internal static string TextFilterStartsWith
        {
            get
            {
                return ResourceManager.GetString("TextFilterStartsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textschnitt ähnelt.
        /// </summary>
        internal static string TextStyle
        {
            get
            {
                return ResourceManager.GetString("TextStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fett ähnelt.
        /// </summary>
        internal static string TextStyleBold
        {
            get
            {
                return ResourceManager.GetString("TextStyleBold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fett Kursiv ähnelt.
        /// </summary>
        internal static string TextStyleBoldItalic
        {
            get
            {
                return ResourceManager.GetString("TextStyleBoldItalic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kursiv ähnelt.
        /// </summary>
        internal static string TextStyleItalic
        {
            get
            {
                return ResourceManager.GetString("TextStyleItalic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Normal ähnelt.
        /// </summary>
        internal static string TextStyleNormal
        {
            get
            {
                return ResourceManager.GetString("TextStyleNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist gleich ähnelt.
        /// </summary>
        internal static string ZahlFilterEqual
        {
            get
            {
                return ResourceManager.GetString("ZahlFilterEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist größer ähnelt.
        /// </summary>
        internal static string ZahlFilterGreater
        {
            get
            {
                return ResourceManager.GetString("ZahlFilterGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist größer gleich ähnelt.
        /// </summary>
        internal static string ZahlFilterGreaterEqual
        {
            get
            {
                return ResourceManager.GetString("ZahlFilterGreaterEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist kleiner ähnelt.
        /// </summary>
        internal static string ZahlFilterLess
        {
            get
            {
                return ResourceManager.GetString("ZahlFilterLess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist kleiner gleich ähnelt.
        /// </summary>
        internal static string ZahlFilterLessEqual
        {
            get
            {
                return ResourceManager.GetString("ZahlFilterLessEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zahl ist ungleich ähnelt.
        /// </summary>
        internal static string ZahlFilterNotEqual
        {
            get
            {
                return ResourceManager.GetString("ZahlFilterNotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeile fixieren ähnelt.
        /// </summary>
        internal static string ZeileFixieren
        {
            get
            {
                return ResourceManager.GetString("ZeileFixieren", resourceCulture);
            }
        }
    }
}
