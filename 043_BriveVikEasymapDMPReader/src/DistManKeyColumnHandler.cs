/*
 * Key-column text handler that shows the base display text, except "-2", which becomes an empty
 * cell.
 */
using BriveVik.Easymap.Controls.GridControl;

namespace BriveVik.Easymap.DMPReader;

public class DistManKeyColumnHandler: TextColumnHandler
{
    public override bool UseTypeConverter => true;

    public override string GetDisplayText(int col, int row)
    {
        var val = base.GetDisplayText(col, row);
        // Only an exact "-2" match is blanked; all other text passes through unchanged.
        if (val == "-2") return string.Empty;
        return val;
    }
}
