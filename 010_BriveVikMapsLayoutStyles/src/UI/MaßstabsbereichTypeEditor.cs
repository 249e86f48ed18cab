using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Layout.Styles.UI
{
    /// <summary>
    /// Editor of the scale range (minimum and maximum scale) of a style. Edited in a drop-down; the
    /// drop-down itself is shown by the Windows Forms editor registered for this type
    /// (MaßstabsbereichTypeEditorWinforms), so this one returns the value unchanged.
    /// </summary>
    public class MaßstabsbereichTypeEditor : LTTypeEditor
    {
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => false;
    }
}
