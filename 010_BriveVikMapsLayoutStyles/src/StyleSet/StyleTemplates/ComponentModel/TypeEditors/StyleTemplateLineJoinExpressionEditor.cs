/*
 * Enum expression editor for LineJoin values; GetSpecificEditorType names LineJoinEditor as the
 * editor used to pick a join style.
 */
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing.Drawing2D;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Allows editing LineJoin expressions.
    /// </summary>
    internal class StyleTemplateLineJoinExpressionEditor : StyleTemplateEnumExpressionEditor<LineJoin>
    {
        protected override Type GetSpecificEditorType()
        {
            return typeof(LineJoinEditor);
        }
    }
}
