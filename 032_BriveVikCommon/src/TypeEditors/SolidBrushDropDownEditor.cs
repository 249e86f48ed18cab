/*
 * A drop-down brush editor limited to BrushTypes.AllSolidBrushes through the GetAllowedBrushTypes
 * override.
 */
using BriveVik.Drawing.Design;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors
{
    public class SolidBrushDropDownEditor : BrushDropDownEditor
    {
        protected override BrushTypes GetAllowedBrushTypes()
        {
            return BrushTypes.AllSolidBrushes;
        }
    }
}
