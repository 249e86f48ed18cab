/*
 * Fixed German texts for the factories: category names, column captions, symbol names, an error
 * message and progress messages. Each is returned as a string literal by a static read-only
 * getter. Several are composite format strings with a single {0} placeholder, and those must be
 * formatted before display.
 */
namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Factories_Resources
    {
        internal static string BestandsschutzSpalteCaption => "Bestandsschutz";
        internal static string Cat_Analysen => "Analysen";
        internal static string Cat_Einzeldiagramme => "Einzeldiagramme";
        internal static string Cat_Objekte => "Objekte";
        internal static string Cat_Sonstige => "Sonstige";
        internal static string Cat_SonstigeObjekte => "Sonstige Objekte";
        internal static string DefLocSymbol_Dreieck => "Dreieck";
        /// <summary>
        /// Formatted with 5, this gives "5-Eck". Unlike Dreieck and Quadrat, the corner count
        /// appears only once a caller formats the text.
        /// </summary>
        internal static string DefLocSymbol_NEck => "{0}-Eck";
        internal static string DefLocSymbol_Quadrat => "Quadrat";
        internal static string Distriktstandortsymbol => "Distriktstandortsymbol";
        internal static string ErrInsertDataSource => "Die Datenquelle kann nicht eingefügt werden.";
        internal static string FarbeColumnCaption => "Farbe";
        internal static string Fehler => "Fehler";
        /// <summary>
        /// The one placeholder sits inside single quotes, so formatting with "Daten" yields
        /// "...Datenbaums 'Daten' immer überspringen".
        /// </summary>
        internal static string FmtRememberAutoTopoInsertion => "Gemeinsamen Dialog am Ende des Datenbaums '{0}' immer überspringen";
        internal static string Fmt_GehoertZuX => "Gehört zu {0}";
        /// <summary>
        /// Formatted with "Tabelle1", this gives "Kopie von Tabelle1".
        /// </summary>
        internal static string Fmt_KopieVonX => "Kopie von {0}";
        internal static string Gebietsname => "Gebietsname";
        internal static string Gebietsnummer => "Gebietsnummer";
        internal static string GewichtungColumnCaption => "Gewichtung";
        internal static string ID => "ID";
        internal static string InsertMap => "Karte einfügen";
        /// <summary>
        /// Breite and Länge are the German captions for latitude and longitude.
        /// </summary>
        internal static string LatColumnCaption => "Breite";
        internal static string LonColumnCaption => "Länge";
        /// <summary>
        /// Among the Progress texts, each one whose name ends in 0 takes exactly one {0} argument.
        /// Those whose names lack it take none and are shown as they stand.
        /// </summary>
        internal static string Progress_AnlegenDer0 => "Anlegen der {0}";
        internal static string Progress_AnlegenDerBindungenZu0 => "Anlegen der Bindungen zu {0}";
        internal static string Progress_AnlegenDerDistriktdatentabelleZu0 => "Anlegen der Distriktdatentabelle zu {0}";
        internal static string Progress_AnlegenDerZuordnungstabelleZu0 => "Anlegen der Zuordnungstabelle zu {0}";
        internal static string Progress_BerechnungDerGebietspolygone => "Berechnung der Gebietspolygone";
        internal static string Progress_EinfuegenDerEbenenInDieKarten => "Einfügen der Ebenen in die Karten";
        internal static string Progress_EinfuegenDerGebietsstruktur => "Einfügen der Gebietsstruktur";
        internal static string Progress_GebietsstrukturEingefuegt => "Gebietsstruktur eingefügt";
        internal static string Progress_HerstellungDerIntegritaetZu0 => "Herstellung der Integrität zu {0}";
        internal static string Progress_TabellenErstellen => "Tabellen erstellen";
        internal static string Rohdaten => "Rohdaten";
        internal static string SperrungSpalteCaption => "Sperrung";
        internal static string Standortname => "Standortname";
        internal static string Tabelle => "Tabelle";
    }
}
