namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Factories_Resources
    {
        internal static string BestandsschutzSpalteCaption => "Bestandsschutz";
        internal static string Cat_Analysen => "Cat Analysen";
        internal static string Cat_Einzeldiagramme => "Cat Einzeldiagramme";
        internal static string Cat_Objekte => "Cat Objekte";
        internal static string Cat_Sonstige => "Cat Sonstige";
        internal static string Cat_SonstigeObjekte => "Cat Sonstige Objekte";
        internal static string DefLocSymbol_Dreieck => "Dreieck";
        internal static string DefLocSymbol_NEck => "{0}-Eck";
        internal static string DefLocSymbol_Quadrat => "Quadrat";
        internal static string Distriktstandortsymbol => "Distriktstandortsymbol";
        internal static string ErrInsertDataSource => "Die Datenquelle kann nicht eingefügt werden.";
        internal static string FarbeColumnCaption => "Farbe";
        internal static string Fehler => "Fehler";
        internal static string FmtRememberAutoTopoInsertion => "Remember Auto Topo Insertion {0}";
        internal static string Fmt_GehoertZuX => "Gehört zu X {0}";
        internal static string Fmt_KopieVonX => "Kopie von X {0}";
        internal static string Gebietsname => "Gebietsname";
        internal static string Gebietsnummer => "Gebietsnummer";
        internal static string GewichtungColumnCaption => "Gewichtung";
        internal static string ID => "ID";
        internal static string InsertMap => "Insert Map";
        internal static string LatColumnCaption => "Breite";
        internal static string LonColumnCaption => "Länge";
        internal static string Progress_AnlegenDer0 => "Anlegen der {0}";
        internal static string Progress_AnlegenDerBindungenZu0 => "Anlegen der Bindungen zu {0}";
        internal static string Progress_AnlegenDerDistriktdatentabelleZu0 => "Anlegen der Distriktdatentabelle zu {0}";
        internal static string Progress_AnlegenDerZuordnungstabelleZu0 => "Anlegen der Zuordnungstabelle zu {0}";
        internal static string Progress_BerechnungDerGebietspolygone => "Berechnung der Gebietspolygone";
        internal static string Progress_EinfuegenDerEbenenInDieKarten => "Einfügen der Ebenen in die Karten";
        internal static string Progress_EinfuegenDerGebietsstruktur => "Einfügen der Gebietsstruktur";
        internal static string Progress_GebietsstrukturEingefuegt => "Gebietsstruktur Eingefügt";
        internal static string Progress_HerstellungDerIntegritaetZu0 => "Herstellung der Integrität zu {0}";
        internal static string Progress_TabellenErstellen => "Tabellen Erstellen";
        internal static string Rohdaten => "Rohdaten";
        internal static string SperrungSpalteCaption => "Sperrung";
        internal static string Standortname => "Standortname";
        internal static string Tabelle => "Tabelle";
    }
}
