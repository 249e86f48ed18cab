/*
 * Enum expression editor for DashStyle values that names DashStyleEditor as the editor used to
 * pick a value.
 */
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing.Drawing2D;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    internal class StyleTemplateDashStyleExpressionEditor : StyleTemplateEnumExpressionEditor<DashStyle>
    {
        protected override Type GetSpecificEditorType()
        {
            return typeof(DashStyleEditor);
        }
    }
}
