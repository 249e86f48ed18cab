namespace BriveVik.Easymap.Aggregation.Components
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Components_Resources
    {
        internal static string Allgemein => "Allgemein";
        internal static string AutomatischesLoeschenNichtMehrBenoetigterGrundbausteinebenen => "Automatisches Löschen nicht mehr benötigter Grundbausteinebenen";
        internal static string BaseLayerHolderEditHint => "Hier legen Sie die Bausteinebene fest.";
        internal static string Daten => "Daten";
        internal static string EigenschaftenDerEbeneInsgesamt => "Eigenschaften der ganzen Ebene";
    }
}
