/*
 * A brush editor that opens as a drop-down and declares a 32 by 16 preview size through
 * PreferredDisplaySize.
 */
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors
{
    [PreferredDisplaySize(32, 16)]
    public class BrushDropDownEditor : BrushEditor
    {
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }
    }
}
