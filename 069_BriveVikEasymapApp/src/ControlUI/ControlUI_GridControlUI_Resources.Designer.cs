namespace BriveVik.Easymap.App.ControlUI;



/// <summary>
///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
/// </summary>
// Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
// -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
// Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ".ResX"-Datei und führen dann ResGen
// mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
internal class ControlUI_GridControlUI_Resources
{
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ControlUI_GridControlUI_Resources()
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
            if (object.ReferenceEquals(resourceMan, null))
            {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.ControlUI.ControlUI_GridControlUI_Resources", typeof(ControlUI_GridControlUI_Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
    ///   Resourcenzuordnungen, die diese stark typisierte Resourcenklasse verwenden.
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
    ///   Sucht eine lokalisierte Zeichenfolge, die auf Filter basierende Abfrage ähnelt.
    /// </summary>
    internal static string AbfrageFromFilter
    {
        get
        {
            return ResourceManager.GetString("AbfrageFromFilter", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Abfrage aus Filter ähnelt.
    /// </summary>
    internal static string AbfrageFromFilterName
    {
        get
        {
            return ResourceManager.GetString("AbfrageFromFilterName", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Spalten hinzufügen ähnelt.
    /// </summary>
    internal static string AddColumns
    {
        get
        {
            return ResourceManager.GetString("AddColumns", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Erstellen einer berechneten Spalte ähnelt.
    /// </summary>
    internal static string BerechneteSpalteErstellen
    {
        get
        {
            return ResourceManager.GetString("BerechneteSpalteErstellen", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Berechnung ähnelt.
    /// </summary>
    internal static string Berechnung
    {
        get
        {
            return ResourceManager.GetString("Berechnung", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Hinzufügen einer neuen Zeile in der Tabelle ähnelt.
    /// </summary>
    internal static string HinzufuegenEinerNeuenTabellenzeile
    {
        get
        {
            return ResourceManager.GetString("HinzufuegenEinerNeuenTabellenzeile", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Löschen der Tabellenzeilen ähnelt.
    /// </summary>
    internal static string LoeschenVonTabellenzeilen
    {
        get
        {
            return ResourceManager.GetString("LoeschenVonTabellenzeilen", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Matching von Lat/Lon-Werten zu Gebietsnummern ähnelt.
    /// </summary>
    internal static string MatchingVonLatLonWertenZuGebietsnummern
    {
        get
        {
            return ResourceManager.GetString("MatchingVonLatLonWertenZuGebietsnummern", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Matching namen zu Gebietsnamen ähnelt.
    /// </summary>
    internal static string MatchingVonNamenZuGebietsnamen
    {
        get
        {
            return ResourceManager.GetString("MatchingVonNamenZuGebietsnamen", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Matching von Nummern zu Gebietsnummern ähnelt.
    /// </summary>
    internal static string MatchingVonNummernZuGebietsnummern
    {
        get
        {
            return ResourceManager.GetString("MatchingVonNummernZuGebietsnummern", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Tabelle und Karte Koppeln ähnelt.
    /// </summary>
    internal static string TabelleUndKarteKoppeln
    {
        get
        {
            return ResourceManager.GetString("TabelleUndKarteKoppeln", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Ändern der Zeilen ähnelt.
    /// </summary>
    internal static string ZeilenAendern
    {
        get
        {
            return ResourceManager.GetString("ZeilenAendern", resourceCulture);
        }
    }

    /// <summary>
    ///   Sucht eine lokalisierte Zeichenfolge, die Auf Makierung zoomen ähnelt.
    /// </summary>
    internal static string ZoomToMark
    {
        get
        {
            return ResourceManager.GetString("ZoomToMark", resourceCulture);
        }
    }
}
