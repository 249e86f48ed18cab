using System;
using BriveVik.Easymap.Controls.GridControl;

namespace BriveVik.Easymap.Aggregation.Conversion.Legacy;

/// <summary>
///     Eigener Zeichner für die Verteilerschlüsseltabelle. Der Eintrag -2 (NONE) in
///     einer Zelle wird in der Spalte "Tabellentyp" nicht angezeigt, da er nur aus
///     Kompatibilitätsgründen zum 1. Version LT.Geographik vorhanden ist.
/// </summary>
[Obsolete]
public class DistManKeyColumnHandler : TextColumnHandler
{
    public override bool UseTypeConverter => true;

    public override string GetDisplayText(int col, int row)
    {
        var disp = base.GetDisplayText(col, row);
        // This compares the display text rather than the value. The -2 entry is hidden only while
        // the type converter renders it as "-2".
        if (disp == "-2")
        {
            return string.Empty;
        }

        return disp;
    }
}
