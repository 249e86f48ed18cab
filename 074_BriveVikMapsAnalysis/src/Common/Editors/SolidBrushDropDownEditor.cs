using System.Drawing.Design;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;

namespace BriveVik.Maps.Analysis.Common.Editors
{
    /// <summary>
    /// Erbt von BrushDropDownEditor und erlaubt nur das Editieren von SolidBrushes.
    /// </summary>
    class SolidBrushDropDownEditor : BrushDropDownEditor
    {
        /// <summary>
        /// Restricts the picker to solid fills only, so other brush types cannot be chosen in the
        /// property grid.
        /// </summary>
        protected override BrushTypes GetAllowedBrushTypes()
        {
            return BrushTypes.Solid;
        }
    }
}
