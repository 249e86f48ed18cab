using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Allows editing the horizontal alignment of a label.
    /// </summary>
    internal class StyleTemplateHorizontalStringAlignmentExpressionEditor : StyleTemplateEnumExpressionEditor<StringAlignment>
    {
        protected override Type GetSpecificEditorType()
        {
            return typeof(HorizontalStringAlignmentEditor);
        }
    }
}
