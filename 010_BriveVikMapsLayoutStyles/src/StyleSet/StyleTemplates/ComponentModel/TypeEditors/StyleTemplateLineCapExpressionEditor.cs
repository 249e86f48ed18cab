using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Drawing2D;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Allows editing of scripting expresssions that produce a LineCap value.
    /// </summary>
    internal class StyleTemplateLineCapExpressionEditor : StyleTemplateEnumExpressionEditor<LineCap>
    {
        protected override Type GetSpecificEditorType()
        {
            return typeof(LineCapEditor);
        }
    }
}
